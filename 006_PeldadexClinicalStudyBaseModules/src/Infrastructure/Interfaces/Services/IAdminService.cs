/*
 * Admin contract working on data entities rather than models: it creates, edits and deletes visit
 * steps, manages their visit sequences by step id, and overrides an appointment given the admin
 * user and the old and new appointments, reporting success as bool.
 */
using System.Collections.Generic;

using Peldadex.ClinicalStudy.Base.Data.DBModel;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services
{
    public interface IAdminService : IStudyServiceBase
    {
        void CreateVisitStep(VisitStep step);

        void CreateVisitStepSequence(ICollection<VisitStepVisitSequence> sequence);

        void DeleteVisitStepSequence(int stepId);

        void DeleteVisitStep(int stepId);

        void EditVisitStep(VisitStep step);

        ICollection<VisitStepVisitSequence> GetAllVisitStepVisitSequence(int stepId);

        ICollection<VisitStep> GetAllVisitSteps();

        bool OverrideAppointment(AppUser adminUser, Appointment oldAppointment, Appointment newAppointment);
    }
}

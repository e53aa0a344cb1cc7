/*
 * Contract returning models for appointments, their forms and visits: appointments in a date range
 * for a site and user, an appointment's forms (all of them or by status id), a visit's forms by
 * StudyFormType, and visits by status or by form.
 */
using System;
using System.Collections.Generic;

using Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration;
using Peldadex.ClinicalStudy.Base.Modules.Models.Study;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyVisit;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services
{
    public interface IAppointmentService : IStudyServiceBase
    {
        /// <summary>
        /// showForAll is optional and is false when a caller leaves it out.
        /// </summary>
        ICollection<AppointmentModel> FindAppointmentsForDates(DateTime from, DateTime to, int siteId, int appUserId, bool showForAll = false);

        AppointmentModel GetAppointment(int appointmentId);

        ICollection<StudyFormModel> GetAppointmentFormsAll(int appointmentId);

        ICollection<StudyFormModel> GetAppointmentFormsForStatus(int appointmentId, int statusId);

        /// <summary>
        /// Form, Study and DynamicForm share one value, so passing any of them asks for the same
        /// forms.
        /// </summary>
        ICollection<StudyFormModel> GetFormsForVisit(int visitId, StudyFormType formType);

        VisitModel GetVisit(int visitId);

        ICollection<VisitModel> GetVisits(StudyStatus status);

        ICollection<VisitModel> GetVisitsForForm(int formId);
    }
}

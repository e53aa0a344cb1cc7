using System.Collections.Generic;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Data.EF;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using System.Linq.Expressions;
using System;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services
{
    /// <summary>
    /// Each instance creates its own SqlUnitOfWork, so changes are not shared with other service
    /// instances.
    /// </summary>
    public class AdminService : IAdminService, IStudyServiceBase
    {
        private readonly SqlUnitOfWork _unitOfWork;

        public AdminService()
        {
            _unitOfWork = new SqlUnitOfWork();
        }

        public virtual IUnitOfWork UnitOfWork
        {
            get { return _unitOfWork; }
        }

        #region Manage App Settings
        /// <summary>
        /// Create a visit step
        /// </summary>
        /// <param name="step"></param>
        public void CreateVisitStep(VisitStep step)
        {
            // Every visit step and sequence member below throws NotImplementedException, so
            // callers must not depend on them.
            throw new System.NotImplementedException();
        }


        /// <summary>
        /// Create visit step sequence object
        /// </summary>  
        /// <param name="sequence"></param>
        public void CreateVisitStepSequence(ICollection<VisitStepVisitSequence> sequence)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// delete the step by id
        /// </summary>
        /// <param name="stepId"></param>
        public void DeleteVisitStepSequence(int stepId)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// delete the step by id
        /// </summary>
        /// <param name="stepId"></param>
        public void DeleteVisitStep(int stepId)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Edit visit step
        /// </summary>
        /// <param name="step"></param>
        public void EditVisitStep(VisitStep step)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// retrieve the collection that holds information for study custom steps such as lab orders or counselling
        /// </summary>
        /// <returns></returns>
        public ICollection<VisitStep> GetAllVisitSteps()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Retrieve all the visit sequence of a visit step
        /// </summary>
        /// <param name="stepId"></param>
        /// <returns></returns>
        public ICollection<VisitStepVisitSequence> GetAllVisitStepVisitSequence(int stepId)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region Scheduling
        /// <summary>
        /// Creates a replacement record for the appointment with the new time, the old appointment is marked as expired
        ///  and a new one is scheduled with the new time.  Since an appointment can be made on an expired appointment
        /// the old version(s) will be tied to the new one.
        /// once an appointment has been marked replaced the override action must be executed
        /// this behaviour should be explained to the user through a verification/confirmation message box
        /// </summary>
        /// <param name="adminUser"></param>
        /// <param name="oldAppointment"></param>
        /// <param name="newAppointment"></param>
        /// <returns></returns>
        public virtual bool OverrideAppointment(AppUser adminUser, Appointment oldAppointment, Appointment newAppointment)
        {
            // Throws NotImplementedException; the summary describes intended behaviour that is not
            // performed here.
            throw new System.NotImplementedException();
        }

        #endregion
    }
}

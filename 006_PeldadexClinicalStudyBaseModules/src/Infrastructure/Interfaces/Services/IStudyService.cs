namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services
{
    using System;
    using System.Collections.Generic;
    using System.Data.Objects;
    using System.Linq;
    using Peldadex.ClinicalStudy.Base.Data.EF;
    using Peldadex.ClinicalStudy.Base.Modules.Models.Medication;
    using Peldadex.ClinicalStudy.Base.Modules.Models.Study;
    using Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm;
    using Peldadex.ClinicalStudy.Base.Modules.Models.StudySite;
    using Peldadex.ClinicalStudy.Base.Modules.Models.StudyVisit;
    using Peldadex.ClinicalStudy.Base.Modules.Models.User;

    /// <summary>
    /// Interface for services
    /// </summary>
    public interface IStudyService : IMedicationService
    {
        /// <summary>
        /// Gets the appointment form by form id and appintment id.
        /// </summary>
        /// <param name="appointmentId">The appointment id.</param>
        /// <param name="formId">The form id.</param>
        /// <returns>AppointmentForm</returns>
        AppointmentFormModel GetAppointmentForm(int appointmentId, int formId);

        /// <summary>
        /// Gets the appointment forms with status.
        /// </summary>
        /// <param name="appointmentId">The appointment id.</param>
        /// <param name="status">The status.</param>
        /// <returns>Forms</returns>
        ICollection<StudyFormModel> GetAppointmentForms(
            int appointmentId, int? status = null
        );

        /// <summary>
        /// Gets the appointment forms all.
        /// </summary>
        /// <param name="appointmentId">The appointment id.</param>
        /// <returns>Forms</returns>
        ICollection<StudyFormModel> GetAppointmentFormsAll(int appointmentId);

        /// <summary>
        /// Gets the appointment forms for status.
        /// </summary>
        /// <param name="appointmentId">The appointment id.</param>
        /// <param name="statusId">The status id.</param>
        /// <returns>Forms</returns>
        ICollection<StudyFormModel> GetAppointmentFormsForStatus(
            int appointmentId, int statusId
        );

        /// <summary>
        /// Gets the appointment form.
        /// </summary>
        /// <param name="appointmentFormId">The appointment form id.</param>
        /// <returns>AppointmentForm</returns>
        AppointmentFormModel GetAppointmentForm(int appointmentFormId);


        /// <summary>
        /// Gets the form with answers.
        /// </summary>
        /// <param name="formId">The form id.</param>
        /// <param name="subjectId">The subject id.</param>
        /// <returns>StudyForm</returns>
        StudyFormModel GetFormWithAnswers(int formId, int subjectId);

        /// <summary>
        /// Gets the form answers.
        /// </summary>
        /// <param name="formId">The form id.</param>
        /// <param name="appointmentFormId">The appointment form Id</param>
        /// <returns>FormAnswers</returns>
        ICollection<FormAnswerModel> GetFormAnswers(int formId, int appointmentFormId);

        /// <summary>
        /// Gets the form answers.
        /// </summary>
        /// <param name="formId">The form id.</param>
		/// <param name="appointmentFormId">The appointment form Id</param>
        /// <param name="questionId">The question id.</param>
        /// <returns>FormAnswers</returns>
        ICollection<FormAnswerModel> GetFormAnswers(int formId, int appointmentFormId, int questionId);

        /// <summary>
        /// Deletes the answers.
        /// </summary>
        /// <param name="formId">The form id.</param>
        /// <param name="apid">AppoinmentFormId</param>
        void DeleteFormAnswers(int formId, int apid);
        /// <summary>
        /// Saves the appointment.
        /// </summary>
        /// <param name="formId">The form id.</param>
		/// <param name="apid">AppoinmentFormId</param>
		/// <param name="quesiontId">The question Identity.</param>
        /// <param name="answers">The answers.</param>
        /// <param name="appUser">The app user.</param>
        void SaveFormAnswers(
            int formId, int apid, string quesiontId, string[] answers, AppUserModel appUser);

        /// <summary>
        /// Gets the appointment.
        /// </summary>
        /// <param name="appointmentId">The appointment id.</param>
        /// <returns>Appointment</returns>
        AppointmentModel GetAppointment(int appointmentId);

        /// <summary>
        /// Finds the appointments for dates.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        /// <param name="siteId">The site id.</param>
        /// <param name="appUserId">The app user id.</param>
        /// <param name="showForAll">if set to <c>true</c> [show for all].</param>
        /// <returns>
        /// Appointments
        /// </returns>
        ICollection<AppointmentModel> FindAppointmentsForDates(
            DateTime from, DateTime to, int siteId, int appUserId, bool showForAll=false);

        /// <summary>
        /// Sets the appointment form status.
        /// </summary>
        /// <param name="appointmentFormId">The appointment form id.</param>
        /// <param name="status">The status.</param>
        /// <param name="appUser">The app user.</param>
        void SetAppointmentFormStatus(
            int appointmentFormId, int status, AppUserModel appUser
        );

        /// <summary>
        /// Gets the first visit.
        /// </summary>
        /// <returns>Visit</returns>
        VisitModel GetFirstVisit();


        /// <summary>
        /// Gets the app user.
        /// </summary>
        /// <param name="appUserId">The application user id.</param>
        AppUserModel GetAppUser(int appUserId);

        /// <summary>
        /// Gets the user by login name.
        /// </summary>
        /// <param name="userName">The user name.</param>
        AppUserModel GetAppUserByLoginName(string userName);

        /// <summary>
        /// Gets the user by name.
        /// </summary>
        /// <param name="userName">The user name.</param>
        AppUserModel GetAppUserByName(string userName);


    }

    /// <summary>
    /// Interface for services
    /// </summary>
    public interface IStudyServiceBase
    {
        /// <summary>
        /// Gets the unit of work.
        /// </summary>
        /// <value>The unit of work.</value>
        IUnitOfWork UnitOfWork { get; }
    }

    /// <summary>
    /// Interface for services
    /// </summary>
    public interface ISubjectService : IStudyServiceBase
    {
		#region SubjectDrug
		/// <summary>
		/// Gets the subject drugs.
		/// </summary>
		/// <param name="subjectId">The subject id.</param>
		ICollection<SubjectDrugModel> GetSubjectDrugs(int subjectId);

		/// <summary>
		/// Returns the subject drugs tied to one appointment. Calls that leave out isHistoryDrug
		/// get the false value, so medication-history entries must be asked for explicitly with
		/// true.
		/// </summary>
		ICollection<SubjectDrugModel> GetSubjectDrugPerAppointment(int appointmentId, bool isHistoryDrug = false);

		/// <summary>
		/// Gets the substances.
		/// </summary>
		/// <param name="subjectId">The subject id.</param>
		ICollection<RecreationalDrugOrSubstanceModel> GetSubjectSubstancesAll(int subjectId);

		/// <summary>
		/// Gets the substances.
		/// </summary>
		/// <param name="subjectId">The subject id.</param>
		/// <param name="appointmentId">The Appointment id.</param>
		ICollection<RecreationalDrugOrSubstanceModel> GetSubjectSubstancesPerAppointment(int subjectId, int appointmentId);

        #endregion SubjectDrugs

        #region AppointmentForms
        /// <summary>
        /// Gets the appointment forms.
        /// </summary>
        /// <param name="appointmentId">The appontment id.</param>
        /// <param name="status">The status Id.</param>
        ICollection<StudyFormModel> GetAppointmentForms(int appointmentId, int? status = null);

        /// <summary>
        /// Gets the subject.
        /// </summary>
        /// <param name="subjectId">The subject id.</param>
        SubjectModel GetSubject(int subjectId);

        /// <summary>
        /// Gets the subject for app user.
        /// </summary>
        /// <param name="appUserId">The app user id.</param>
        ICollection<SubjectModel> GetAppUserSubjects(int appUserId);

        /// <summary>
        /// Gets the site subjects.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <returns>Site Subjects</returns>
        ICollection<SubjectModel> GetSiteSubjects(int siteId);

        /// <summary>
        /// Gets the subject alternative numbers.
        /// </summary>
        /// <param name="subjectId">The subject id.</param>
        ICollection<SubjectAltNumberModel> GetSubjectAlternativeNumbers(int subjectId);

        /// <summary>
        /// Gets the site.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        SiteModel GetSite(int siteId);

        /// <summary>
        /// Finds the subjects.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <param name="firstName">First name of the subject.</param>
        /// <param name="lastName">Last name of the subject.</param>
        /// <returns>Subjects</returns>
        ICollection<SubjectModel> FindSubjects(int siteId, string firstName, string lastName);

        /// <summary>
        /// IStudyService declares the same member with the same signature. A class implementing
        /// both interfaces serves both with one method unless it uses explicit interface
        /// implementation.
        /// </summary>
        VisitModel GetFirstVisit();

        /// <summary>
        /// Creates the subject.
        /// </summary>
        /// <param name="subject">The subject.</param>
        SubjectModel CreateSubject(SubjectModel subject);

        /// <summary>
        /// Map available visits for subject
        /// </summary>
        /// <param name="subjectId">Id of the subject.</param>
        /// <param name="visitMap">The visit map.</param>
        void MapAvailableSubjectVisits(int subjectId, ICollection<int> visitMap);

        /// <summary>
        /// Clear Subject Available Visit Map
        /// </summary>
        /// <param name="subjectId">Id of the subject.</param>
        void ClearSubjectAvailableVisitMap(int subjectId);

        /// <summary>
        /// Gets the visit step visits sequence.
        /// </summary>
        /// <param name="stepId">The step id.</param>
        ICollection<VisitStepVisitSequenceModel> GetVisitStepVisitsSequence(int stepId);

        /// <summary>
        /// Gets the visit step available visits map.
        /// </summary>
        /// <param name="stepId">The step id.</param>
        ICollection<int> GetVisitStepAvailableVisitsMap(int stepId);

        /// <summary>
        /// Converts the time to UTC.
        /// </summary>
        /// <param name="appUserId">The app user id.</param>
        /// <param name="sourceTime">The source time.</param>
        DateTime ConvertTimeToUTC(int appUserId, DateTime sourceTime);

        /// <summary>
        /// Converts the time from UTC.
        /// </summary>
        /// <param name="appUserId">The app user id.</param>
        /// <param name="universalTime">The universal time.</param>
        DateTime ConvertTimeFromUTC(int appUserId, DateTime universalTime);

        /// <summary>
        /// Creates the apointment with sequence.
        /// </summary>
        /// <param name="subjectId">The subject id.</param>
        /// <param name="followingSequence">The following sequence.</param>
        void CreateAppointmentWithSequence(int subjectId, ICollection<AppointmentModel> followingSequence);
        
        /// <summary>
        /// Creates the apointment.
        /// </summary>
        /// <param name="subjectId">The subject id.</param>
        /// <param name="appointment">The appointment.</param>
        AppointmentModel CreateAppointment(int subjectId, AppointmentModel appointment);

        /// <summary>
        /// Updates the subject.
        /// </summary>
        /// <param name="subject">The subject.</param>
        void UpdateSubject(SubjectModel subject);

        /// <summary>
        /// Adds the alternative number.
        /// </summary>
        /// <param name="altNum">The alt num.</param>
        void AddAlternativeNumber(SubjectAltNumberModel altNum);

        /// <summary>
        /// Updates the alternative number.
        /// </summary>
        /// <param name="altNum">The alt num.</param>
        void UpdateAlternativeNumber(SubjectAltNumberModel altNum);

        /// <summary>
        /// Deletes the alternative number.
        /// </summary>
        /// <param name="subjectAltNumberId">The subject alt number id.</param>
        void DeleteAlternativeNumber(int subjectAltNumberId);

        /// <summary>
        /// Gets the user by login name.
        /// </summary>
        /// <param name="userName">The user name.</param>
        AppUserModel GetAppUserByLoginName(string userName);

        #endregion AppointmentForms
    }
}

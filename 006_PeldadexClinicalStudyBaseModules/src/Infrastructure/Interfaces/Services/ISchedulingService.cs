namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services
{
    using System;
    using System.Collections.Generic;
    using System.Data.Objects;
    using Peldadex.ClinicalStudy.Base.Data.EF;
    using Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm;
    using Peldadex.ClinicalStudy.Base.Modules.Models.User;
    using Peldadex.ClinicalStudy.Base.Modules.Models.StudyVisit;
    using Peldadex.ClinicalStudy.Base.Modules.Models.Schedule;

    /// <summary>
    /// Interface for services
    /// </summary>
    public interface ISchedulingService : IStudyServiceBase
    {
        /// <summary>
        /// Gets the active subjects for site.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <returns>Subjects</returns>
        ICollection<SubjectModel> GetActiveSubjectsForSite(int siteId);

        /// <summary>
        /// Gets the active subjects for site.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <returns>Subjects</returns>
        ICollection<SubjectModel> GetActiveSubjectsForSiteFast(int siteId);

        /// <summary>
        /// Gets the available visits by subject.
        /// </summary>
        /// <param name="subjectId">The subject id.</param>
        /// <returns>Available visits</returns>
        ICollection<VisitModel> GetAvailableVisitsForSubject(int subjectId);

        /// <summary>
        /// Gets calendar appointments by the site (and range)
        /// </summary>
        /// <param name="appUser">The app user.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <returns>Appointments</returns>
        ICollection<ScheduleModel> GetCalendarAppointmentsBySite(AppUserModel appUser, DateTime startDate, DateTime endDate);

        /// <summary>
        /// Drag and Drop on Calendar request
        /// </summary>
        /// <param name="appointmentId">The appointment id.</param>
        /// <param name="title">The title.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        void UpdateAppointment(int appointmentId, string title, DateTime startTime, DateTime endTime);

        /// <summary>
        /// Create Calendar request
        /// </summary>
        /// <param name="subjectId">The subject id.</param>
        /// <param name="visitId">The visit id.</param>
        /// <param name="appUserId">The app user id.</param>
        /// <param name="title">The title.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="description">The description.</param>
        /// <param name="scheduledBy">The scheduled by.</param>
        int CreateAppointment(int subjectId, int visitId, int appUserId, string title, DateTime startTime, DateTime endTime, string description, string scheduledBy);

        /// <summary>
        /// Delete Calendar request
        /// </summary>
        /// <param name="appointmentId">The appointment id.</param>
        /// <returns>true/false</returns>
        bool DeleteAppointment(int appointmentId);
    }
}

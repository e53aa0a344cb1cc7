/*
 * Reads and writes scheduling data: the active subjects of a site, the visits of a subject, and
 * site calendar appointments with create, update and delete. Each instance builds its own
 * SqlUnitOfWork and ApplicationService, and every query and commit goes through the UnitOfWork
 * property. Appointment times are stored after ToUniversalTime, and the calendar converts them
 * back through ApplicationService.ConvertTimeFromUTC. Each method that changes data calls Commit
 * itself, so nothing is saved outside these calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Data.EF;
using Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration;
using Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using Peldadex.ClinicalStudy.Base.Modules.Models.Schedule;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyVisit;
using Peldadex.ClinicalStudy.Base.Modules.Models.User;
using Peldadex.ClinicalStudy.Base.Modules.Rules;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services
{
    public class SchedulingService : ISchedulingService, IStudyServiceBase
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly IApplicationService _applicationService;


        /// <summary>
        /// Nothing is injected, so each service instance has its own unit of work and application
        /// service.
        /// </summary>
        public SchedulingService()
        {
            _unitOfWork = new SqlUnitOfWork();
            _applicationService = new ApplicationService();
        }

        /// <summary>
        /// This property is virtual so a subclass can supply another unit of work, because every
        /// method reads data through it rather than through the field.
        /// </summary>
        public virtual IUnitOfWork UnitOfWork
        {
            get { return _unitOfWork; }
        }

        /// <summary>
        ///Check to see if the study allows for all visits regardless of the subject status
        ///if not check to see if the study allows for creation of early terminated visits
        ///by checking if the createeurlytermiantedvisits is not empty
        /// then check the studyactivesubject only contains active subjects
        /// if so perform a check for active subject check for subject filter and check the site context
        /// with all those steps powered off we will display all the active subejct to which the appuser was assigned to.(study-users)
        /// </summary>
        /// <param name="siteId"></param>
        /// <returns></returns>
        public ICollection<SubjectModel> GetActiveSubjectsForSite(int siteId)
        {
            // This method delegates entirely to a new SubjectService, so any filtering happens in
            // GetSiteSubjects and not in this class.
            var subjectService = new SubjectService();
            return subjectService.GetSiteSubjects(siteId);
        }

        public ICollection<SubjectModel> GetActiveSubjectsForSiteFast(int siteId)
        {
            // This calls uspGetSubjectBySiteId on the context and maps each row by hand, instead
            // of going through SubjectService.
            var subjects = UnitOfWork.Context.uspGetSubjectBySiteId(siteId);

            // SiteId comes from the argument, not from the row, and ToList runs the projection at
            // once so the caller gets a filled list.
            return subjects.Select(s => new SubjectModel
                                            {
                                                SubjectId = s.SubjectId,
                                                SiteId = siteId,
                                                SortOrder = s.SortOrder,
                                                FirstName = s.FirstName,
                                                LastName = s.LastName,
                                                DateOfBirth = s.DateOfBirth,
                                                FamilyId = s.FamilyId,
                                                Gender = s.Gender,
                                                Nickname = s.Nickname
                                            }).ToList();
        }


        public ICollection<VisitModel> GetAvailableVisitsForSubject(int subjectId)
        {
            // A zero or negative id skips the query, and so does an id that matches no subject;
            // both give an empty collection.
            if (subjectId > 0)
            {
                // SingleOrDefault throws if more than one subject has this id and gives null if
                // none does.
                var subject = UnitOfWork.Subjects.Where(s => s.SubjectId == subjectId).SingleOrDefault();
                if (subject != null)
                    return subject.Visits.ToList().ToVisitModelList();
            }
            return new Collection<VisitModel>();
        }

        /// <summary>
        /// Retrieve a collection of dataobjects the represtenation of a calendar event for the site calendar scheduler
        /// apply the principle that a user will only be able to view appointment that are scheduled within
        /// their site space
        /// </summary>
        /// <param name="appUser"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public ICollection<ScheduleModel> GetCalendarAppointmentsBySite(AppUserModel appUser, DateTime startDate, DateTime endDate)
        {
            var calendarEvents = new Collection<ScheduleModel>();

            // Only appointments of the caller's site that lie wholly inside the window are kept.
            // For a window from 08:00 to 18:00, an appointment from 09:00 to 10:00 passes, but one
            // ending at 18:30 is dropped. The bounds are compared with the stored UTC values
            // without any conversion.
            var appointments =
                    UnitOfWork.Appointments.Where(
                        a => a.SiteId == appUser.SiteId && a.StartTime >= startDate && a.EndTime <= endDate).ToList();

            // Every event gets the same colour.
            var color = "Black";


            foreach (var appointment in appointments)
            {
                // allDay is true only when start and end are equal. The times are converted by
                // ConvertTimeFromUTC keyed on the appointment's own AppUserId, while AppUserId on
                // the event is the caller's. The title reads the AppUser and Visit navigation
                // properties of each appointment.
                var calendarEvt = new ScheduleModel
                {
                    allDay = appointment.StartTime.Equals(appointment.EndTime),
                    AppUserId = appUser.AppUserId,
                    Color = color,
                    StartDate = _applicationService.ConvertTimeFromUTC(appointment.AppUserId, appointment.StartTime),
                    EndDate = _applicationService.ConvertTimeFromUTC(appointment.AppUserId, appointment.EndTime),
                    title = string.Format("Subject:{0} with {1} {2} \nVisit:{3}", appointment.SubjectId, appointment.AppUser.FirstName, appointment.AppUser.LastName, appointment.Visit.Name),
                    id = appointment.AppointmentId,
                    SubjectId = appointment.SubjectId,
                    Description = appointment.Description
                };

                calendarEvents.Add(calendarEvt);

                // Writes the stored and converted start of each event to standard output for
                // tracing.
                Console.Out.WriteLine("start from appointment: {0} converted to {1} start: {2}", appointment.StartTime, calendarEvt.StartDate, calendarEvt.start);
            }

            return calendarEvents;
        }


        public void UpdateAppointment(int appointmentId, string title, DateTime startTime, DateTime endTime)
        {
            // If no appointment has this id, nothing is changed, but Commit still runs.
            var appointment = UnitOfWork.Appointments.Where(a => a.AppointmentId == appointmentId).SingleOrDefault();
            if (appointment != null)
            {
                appointment.Title = title;
                // ToUniversalTime shifts Local and Unspecified values to UTC and leaves Utc values
                // as they are.
                appointment.StartTime = startTime.ToUniversalTime();
                appointment.EndTime = endTime.ToUniversalTime();
                appointment.UpdatedOn = DateTime.UtcNow;
            }
            UnitOfWork.Commit();
        }

        /// <summary>
        /// Returns the new appointment id, or -1 when appUserId matches no user.
        /// </summary>
        public int CreateAppointment(int subjectId, int visitId, int appUserId, string title, DateTime startTime, DateTime endTime, string description, string scheduledBy)
        {

            var user = UnitOfWork.AppUsers.Where(au => au.AppUserId == appUserId).FirstOrDefault();

            if (user == null) return -1;

            // SiteId is copied from the assigned user, not the subject, so the appointment appears
            // on that user's site calendar. Status starts as the not-started code.
            var appointment = new Appointment
                                  {
                                      SubjectId = subjectId,
                                      VisitId = visitId,
                                      AppUserId = appUserId,
                                      Title = title,
                                      Description = description,
                                      StartTime = startTime.ToUniversalTime(),
                                      EndTime = endTime.ToUniversalTime(),
                                      SiteId = user.SiteId,
                                      ScheduledBy = scheduledBy,
                                      CreatedOn = DateTime.UtcNow,
                                      Status = StudyStatus.NotStartedStatus.ToStatusInt()
                                  };
            UnitOfWork.Appointments.AddObject(appointment);
            UnitOfWork.Commit();
            // The id is read only after Commit has saved the new row.
            return appointment.AppointmentId;
        }

        public bool DeleteAppointment(int appointmentId)
        {
            // Any exception from the lookup, the delete or the commit gives false instead of
            // propagating, and true means Commit finished.
            try
            {
                var appointment =
                    UnitOfWork.Appointments.Where(ap => ap.AppointmentId == appointmentId).FirstOrDefault();
                UnitOfWork.Appointments.DeleteObject(appointment);
                UnitOfWork.Commit();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

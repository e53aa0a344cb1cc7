/*
 * Reads study visits, forms and appointments through a SQL-backed unit of work and maps the
 * entities to models. Visit and form queries take their order from the VisitForms link rows.
 * Appointment queries take site-local date bounds, convert them to UTC with the requesting user's
 * time zone, and convert each result's start and end back to local time using the time zone of the
 * appointment's own user. The unit of work and user service are created once per instance and
 * shared by every method.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Data.EF;
using Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration;
using Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using Peldadex.ClinicalStudy.Base.Modules.Models.Study;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyVisit;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services
{
    public class AppointmentService : IAppointmentService, IStudyServiceBase
    {
        private readonly IUnitOfWork _unitOfWork;
        /// <summary>
        /// Supplies time zones both for converting query bounds to UTC and for converting results
        /// back to local time.
        /// </summary>
        private readonly IUserService _userService = new UserService();

        public AppointmentService()
        {
            _unitOfWork = new SqlUnitOfWork();
        }

        /// <summary>
        /// Every query reads through this property rather than the field, so an override redirects
        /// all of them.
        /// </summary>
        public virtual IUnitOfWork UnitOfWork
        {
            get { return _unitOfWork; }
        }

        public virtual ICollection<VisitModel> GetVisits(StudyStatus status)
        {
            return (from v in UnitOfWork.Visits
                    where v.Status == (int)status
                    orderby v.SortOrder
                    select v).ToList().ToVisitModelList();
        }

        public virtual ICollection<VisitModel> GetVisitsForForm(int formId)
        {
            var visits = from vf in UnitOfWork.VisitForms
                          where vf.FormId == formId
                          orderby vf.SortOrder
                          select vf.Visit;

            return visits.ToList().ToVisitModelList();
        }

        /// <summary>
        /// FirstOrDefault yields null when no visit has this id, and that null goes straight to
        /// ToVisitModel.
        /// </summary>
        public virtual VisitModel GetVisit(int visitId)
        {
            return (from v in UnitOfWork.Visits
                    where v.VisitId == visitId
                    select v).FirstOrDefault().ToVisitModel();
        }

        public virtual ICollection<StudyFormModel> GetFormsForVisit(int visitId, StudyFormType formType)
        {
            var forms = from f in UnitOfWork.Forms
                        join vf in UnitOfWork.VisitForms on f.FormId equals vf.FormId
                        where vf.VisitId == visitId && f.FormType == (int)formType
                        orderby vf.SortOrder, f.Name
                        select f;

            // enrich with the visit's sort order
            var visitForms = UnitOfWork.VisitForms.ToList();
            var sForms = new Collection<StudyFormModel>();
            foreach (var f in forms)
            {
                // Copies the link row's SortOrder onto the form entity before mapping, so the
                // model carries the form's position within this visit rather than its own value.
                // The lookup runs against the whole VisitForms table, which was loaded into memory
                // above.
                f.SortOrder = visitForms.Find(vf => vf.FormId == f.FormId && vf.VisitId == visitId).SortOrder;
                sForms.Add(f.ToFormModel());
            }
            return sForms;
        }

        public virtual ICollection<AppointmentModel> FindAppointmentsForDates(DateTime from, DateTime to, int siteId, int appUserId, bool showForAll = false)
        {
            // Both bounds are wall-clock times of the user's site and are converted to UTC to match
            // stored StartTime values: 09:00 in New York (UTC-5) becomes 14:00 UTC.
            var siteZone = _userService.GetUserTimeZoneInfo(appUserId);
            var utcFrom = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(from, DateTimeKind.Unspecified), siteZone);
            var utcTo = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(to, DateTimeKind.Unspecified), siteZone);

            // The range is half-open: an appointment starting exactly at the upper bound is
            // excluded, so from 00:00 to the next 00:00 covers one day with no overlap.
            var appts = UnitOfWork.Appointments.Where(a => a.SiteId == siteId && a.StartTime >= utcFrom && a.StartTime < utcTo)
                            .AsQueryable();

            // When false, only appointments booked for appUserId are kept. When true, every
            // appointment at the site within the range is returned.
            if(!showForAll)
            {
                appts = appts.Where(a => a.AppUserId == appUserId);
            }

            // order by user and then by appt time
            appts = appts.OrderBy(a => a.SubjectId).ThenBy(a => a.StartTime);

            // ToList runs the query first, so the UTC-to-local conversion happens in memory, one
            // appointment at a time.
            return ConvertAppointments(appts.ToList());
        }

        public virtual AppointmentModel GetAppointment(int appointmentId)
        {
            // The Include calls load the related entities in the same query. SingleOrDefault
            // returns null when none match and throws if more than one does.
            var appt = UnitOfWork.Appointments.Include("AppUser")
                                              .Include("Visit")
                                              .Include("Subject")
                                              .Include("RecreationalDrugOrSubstances")
                                              .Where(a => a.AppointmentId == appointmentId)
                                              .SingleOrDefault();

            return appt.ToAppointmentModel();
        }

        public virtual ICollection<StudyFormModel> GetAppointmentFormsAll(int appointmentId)
        {
            // Lists every form linked to the appointment's visit, whatever its status.
            // GetAppointmentFormsForStatus instead reads the AppointmentForms rows and filters
            // them by status.
            var af = from f in UnitOfWork.Forms
                     join vf in UnitOfWork.VisitForms on f.FormId equals vf.FormId
                     join a in UnitOfWork.Appointments on vf.VisitId equals a.VisitId
                     where a.AppointmentId == appointmentId
                     orderby vf.SortOrder
                     select f;

            return af.ToList().ToFormModelList();
        }

        public virtual ICollection<StudyFormModel> GetAppointmentFormsForStatus(int appointmentId, int statusId)
        {
            var af = from f in UnitOfWork.Forms
                     join a in UnitOfWork.AppointmentForms on f.FormId equals a.FormId
                     where a.AppointmentId == appointmentId && a.Status == statusId
                     orderby f.SortOrder
                     select f;

            var forms = af.ToList().ToFormModelList();
            return forms;
        }

        //--- private methods ------------------------------------------------------
        private ICollection<AppointmentModel> ConvertAppointments(IEnumerable<Appointment> appointments)
        {
            var appts = new Collection<AppointmentModel>();
            // A null sequence yields an empty collection rather than null.
            if (appointments != null)
            {
                foreach (var a in appointments)
                {
                    appts.Add(ConvertFromUniversalTime(a.ToAppointmentModel()));
                }
            }
            return appts;
        }

        private AppointmentModel ConvertFromUniversalTime(AppointmentModel appt)
        {
            appt.StartTime = ConvertTimeFromUTC(appt.AppUserId, appt.StartTime);
            appt.EndTime = ConvertTimeFromUTC(appt.AppUserId, appt.EndTime);
            return appt;
        }

        private DateTime ConvertTimeFromUTC(int userId, DateTime universalTime)
        {
            // The time zone is looked up again on each call, which is twice per appointment.
            var siteZone = _userService.GetUserTimeZoneInfo(userId);
            // Marks the stored value as UTC without shifting it, so 14:00 UTC in New York (UTC-5)
            // becomes 09:00.
            var utcTime = DateTime.SpecifyKind(universalTime, DateTimeKind.Utc);
            var localTime = TimeZoneInfo.ConvertTimeFromUtc(utcTime, siteZone);
            return localTime;
        }
    }
}

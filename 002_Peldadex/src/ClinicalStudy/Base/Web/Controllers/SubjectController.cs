/*
 * MVC controller for study subjects: it searches subjects, enrolls a new one with a first
 * appointment and follow-up appointments, builds a per-visit summary of forms and substances,
 * updates subject details, and edits a subject's alternative identifiers through JSON calls. All
 * reads and writes go through the injected subject service. The logged-in user, looked up by login
 * name, supplies the site for new subjects and name searches. CanSee limits lookups by id and the
 * summary to the user's own site unless the user is an Admin. The new-subject form and its failed
 * post both call SetMinAppointmentTime to fill the earliest appointment time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web.Mvc;
using Peldadex.ClinicalStudy.Base.Data.DBModel;

using Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration;
using Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudySite;
using Peldadex.ClinicalStudy.Base.Modules.Models.User;
using System.Web.Security;
using Peldadex.ClinicalStudy.Base.Modules.Models.Study;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyVisit;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm;
using Peldadex.ClinicalStudy.Base.Modules.Models.Medication;
namespace Peldadex.ClinicalStudy.Base.Web.Controllers
{
    public class SubjectController : Controller
    {
        /// <summary>
        /// The service is the controller's only data access; no action touches the database
        /// directly.
        /// </summary>
        private readonly ISubjectService _service;
        public SubjectController(ISubjectService service)
        {
            _service = service;
        }

        [Authorize(Roles = "Admin,AppUser")]
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Stamps CreatedOn on the server, saves the number, then returns the subject's whole
        /// refreshed list so the client can redraw it from one response.
        /// </summary>
        [ValidateAntiForgeryToken]
        [Authorize(Roles = "Admin,AppUser")]
        public JsonResult AddSubjectAternativeId(SubjectAltNumberModel altNumber)
        {
            altNumber.CreatedOn = DateTime.UtcNow;

            _service.AddAlternativeNumber(altNumber);

            var result = _service.GetSubjectAlternativeNumbers(altNumber.SubjectId);

            return Json(result);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [Authorize(Roles = "Admin,AppUser")]
        public JsonResult DeleteSubjectAternativeId(int subjectId, int subjectAltNumberId)
        {
            // The record is deleted by its own id; subjectId is used only to reload the remaining
            // list.
            _service.DeleteAlternativeNumber(subjectAltNumberId);

            var result = _service.GetSubjectAlternativeNumbers(subjectId);

            return Json(result);
        }

        [Authorize(Roles = "Admin,AppUser")]
        [HttpPost]
        public JsonResult FindSubject(int? subjectId, string firstName, string lastName)
        {
            var checkedSubjects = new Collection<SubjectModel>();
            // The user's site scopes the name search below and feeds the visibility check.
            var appUser = _service.GetAppUserByLoginName(User.Identity.Name);

            // An id takes precedence, so any first or last name sent along with it is ignored.
            if (subjectId != null)
            {
                var tempSubject = _service.GetSubject((int) subjectId);
                // A subject the user may not see is dropped, so the caller gets an empty list, not
                // an error.
                if (tempSubject != null && CanSee(tempSubject, appUser))
                {
                    if (tempSubject.SubjectId > 0)
                        checkedSubjects.Add(tempSubject);
                }
                    
            }
            else
            {
                // Name searches use the user's own site, for Admins as well.
                foreach (var item in _service.FindSubjects(appUser.SiteId, firstName, lastName))
                {
                    checkedSubjects.Add(item);
                }
            }

            // The results are copied into new models with six fields, so other subject properties
            // are not serialized into the JSON.
            var result = checkedSubjects.Select(
                s => new SubjectModel
            {
                FirstName = s.FirstName,
                LastName = s.LastName,
                SubjectId = s.SubjectId,
                SiteId = s.SiteId,
                YearBorn = s.YearBorn,
                Gender = s.Gender
            }).ToList();

            return Json(result);
        }

        [Authorize(Roles = "Admin,AppUser")]
        public ActionResult NewSubject()
        {
            // GetFirstVisit also supplies the VisitId of the first appointment when the form is
            // posted.
            ViewBag.FirstVisitName = _service.GetFirstVisit().Name;

            SetMinAppointmentTime();
            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [Authorize(Roles = "Admin,AppUser")]
        public ActionResult NewSubject(
            SubjectModel subject, 
            DateTime? firstvisitDate, 
            string firstvisitStartTime, 
            string firstvisitEndTime,
            List<string> altId,
            Collection<string> altIdDescription,
            Collection<string> altIdComment)
        {
            // Any exception in the enrollment steps lands in the catch below and redisplays the
            // form.
            try
            {
                var curAppUser = _service.GetAppUserByLoginName(User.Identity.Name);
                // The site always comes from the logged-in user, not from the posted form.
                subject.SiteId = curAppUser.SiteId;
                subject.CreatedOn = DateTime.UtcNow;
                subject.UpdatedOn = DateTime.UtcNow;
                // set YearBorn

                subject.YearBorn = DateTime.Parse(subject.DateOfBirth).Year;
                // A new subject always starts in the Enrolled status.
                subject.Status = StudyStatus.Enrolled.ToStatusInt();

                // CreateSubject returns the saved subject with its generated SubjectId, which
                // NIMHID needs, so a second save follows; for example, site code ABC and SubjectId
                // 42 give "ABC-42".
                var newSubject = _service.CreateSubject(subject);
                var site = _service.GetSite(curAppUser.SiteId);
                newSubject.NIMHID = string.Format("{0}-{1}", site.Code, newSubject.SubjectId);
                _service.UpdateSubject(newSubject);

                // store alternative id
                if (altId != null)
                {
                    // Blank alternative ids are skipped; each kept one gets a description and
                    // comment from the parallel collections.
                    for (var i = 0; i < altId.Count(); i++)
                    {
                        if (string.IsNullOrWhiteSpace(altId[i]))
                            continue;

                        SubjectAltNumberModel altIdItem = new SubjectAltNumberModel()
                        {
                            AltId = altId[i],
                            Comment = altIdComment[i - 1],
                            CreatedOn = DateTime.UtcNow,
                            Description = altIdDescription[i - 1],
                            SubjectId = newSubject.SubjectId
                        };
                        _service.AddAlternativeNumber(altIdItem);
                    }
                }

                // The first appointment is for the first visit, owned by the current user at that
                // user's site.
                var firstAppt = new AppointmentModel
                {
                    Status = (int)AppointmentStatus.Scheduled,
                    VisitId = _service.GetFirstVisit().VisitId,
                    AppUserId = curAppUser.AppUserId,
                    SiteId = curAppUser.SiteId,
                    ScheduledBy = User.Identity.Name,
                    Title = "Created with new subject account"
                };
                
                // get appointment time from UI
                if (firstvisitDate != null)
                {
                    // The date part and the posted time strings are joined and parsed with the
                    // current culture; without a date, StartTime and EndTime keep the model's
                    // defaults.
                    firstAppt.StartTime = DateTime.Parse(firstvisitDate.Value.ToShortDateString() + " " + firstvisitStartTime);
                    firstAppt.EndTime = DateTime.Parse(firstvisitDate.Value.ToShortDateString() + " " + firstvisitEndTime);
                }

                // Create first appointment
                _service.CreateAppointment(newSubject.SubjectId, firstAppt);

                // Apply all active forms at firstvisit
                var visitStepId = 1;  // assume visit step id is 1
                // Maps the visits available at that step to the new subject before the follow-up
                // appointments are built.
                var availableVisitsMapping = _service.GetVisitStepAvailableVisitsMap(visitStepId);
                _service.MapAvailableSubjectVisits(newSubject.SubjectId, availableVisitsMapping);

                // map other appointment according to visit sequence
                var visitSequence = _service.GetVisitStepVisitsSequence(visitStepId);
                // add more visit to second appt if available
                var sequenceAppts = visitSequence.Select(seq => new AppointmentModel
                    {
                        VisitId = seq.VisitId,
                        StartTime = firstAppt.StartTime.AddDays(seq.DaysFromBase),
                        EndTime = firstAppt.EndTime.AddDays(seq.DaysFromBase),
                        AppUserId = curAppUser.AppUserId
                    }).ToList();    
              
                // Each sequence entry shifts the first appointment's times by DaysFromBase, so a
                // 10:00 to 11:00 first visit with DaysFromBase 14 yields 10:00 to 11:00 fourteen
                // days later; an empty sequence creates nothing.
                if (sequenceAppts.Count() > 0)
                {
                    _service.CreateAppointmentWithSequence(newSubject.SubjectId, sequenceAppts);
                }

                // sid matches the parameter name of Summary.
                return RedirectToAction("Summary", new { sid = newSubject.SubjectId });  // Cannot support Post redirect
            }
            catch (Exception e)
            {
                // The inner exception's message is shown when one exists, since it usually carries
                // the underlying cause.
                ViewBag.Error = e.InnerException == null ? e.Message : e.InnerException.Message;
                SetMinAppointmentTime();
                // Returning the posted model keeps the user's entries in the redisplayed form.
                return View(subject);
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [Authorize(Roles = "Admin,AppUser")]
        public JsonResult UpdateSubjectAternativeId(SubjectAltNumberModel altNum)
        {
            // Stamps UpdatedOn on the server and, as with adding, answers with the refreshed list.
            altNum.UpdatedOn = DateTime.UtcNow;

            _service.UpdateAlternativeNumber(altNum);

            var result = _service.GetSubjectAlternativeNumbers(altNum.SubjectId);

            return Json(result);
        }

        [Authorize(Roles = "Admin,AppUser")]
        public ActionResult SubjectSearch()
        {
            return View();
        }

        [Authorize(Roles = "Admin,AppUser")]
        public ActionResult Summary(int sid)
        {
            // A subject the user may not see is reported as not found rather than forbidden.
            var subject = _service.GetSubject(sid);
            if (!CanSee(subject, _service.GetAppUserByLoginName(User.Identity.Name)))
                return HttpNotFound();

            // The four dictionaries are keyed by visit name and filled once per appointment for
            // the view.
            var reqFormsDic = new Dictionary<string, ICollection<StudyFormModel>>();
            var inProgressDic = new Dictionary<string, ICollection<StudyFormModel>>();
            var completedDic = new Dictionary<string, ICollection<StudyFormModel>>();
            var substancesDic = new Dictionary<string, ICollection<RecreationalDrugOrSubstanceModel>>();

            foreach (var appt in subject.Appointments)
            {
                var reqForms = _service.GetAppointmentForms(appt.AppointmentId);
                // When two appointments share a visit name, only the first one's forms are kept,
                // though the service is still queried for each.
                if (!reqFormsDic.Keys.Contains(appt.Visit.Name))
                {
                    reqFormsDic.Add(appt.Visit.Name, reqForms);
                }

                // The status argument narrows the same query used for required forms to
                // in-progress forms, and below to completed forms.
                var inprogressForms = _service.GetAppointmentForms(appt.AppointmentId, (int)StudyStatus.InProgress);
                if (!inProgressDic.Keys.Contains(appt.Visit.Name))
                {
                    inProgressDic.Add(appt.Visit.Name, inprogressForms);
                }

                var completedForms = _service.GetAppointmentForms(appt.AppointmentId, (int)StudyStatus.Completed);
                if (!completedDic.Keys.Contains(appt.Visit.Name))
                {
                    completedDic.Add(appt.Visit.Name, completedForms);
                }

                var substancesUsedInAppt = _service.GetSubjectSubstancesPerAppointment(sid, appt.AppointmentId);
                if (!substancesDic.Keys.Contains(appt.Visit.Name))
                {
                    substancesDic.Add(appt.Visit.Name, substancesUsedInAppt);
                }
            }

            ViewBag.ReqFormsDictionary = reqFormsDic;
            ViewBag.InProgressFormsDictionary = inProgressDic;
            ViewBag.CompletedFormsDictionary = completedDic;
            ViewBag.AllSubstances = substancesDic;
            // Fixed values handed to the view, not derived from the subject.
            ViewBag.MinNumOfDays = 7;
            ViewBag.CanSubmitForm = true;
            ViewBag.SubjectId = sid;

            return View(subject);
        }

        [ValidateAntiForgeryToken]
        [HttpPost]
        [Authorize(Roles = "Admin,AppUser")]
        public string UpdateSubject(SubjectModel subject)
        {
            // The result is an HTML fragment for the page to insert; any failure, including an
            // unparsable DateOfBirth, yields the failure fragment.
            try
            {
                subject.YearBorn = DateTime.Parse(subject.DateOfBirth).Year;
                _service.UpdateSubject(subject);
                return "<h4 class='blueText'>Subject Updated.</h4>";
            }
            catch
            {
                return "<h2 class='redText'>Update failed!</h2>";
            }
        }
        #region aux

        /// <summary>
        /// Only an admin sees the subjects of another site.
        /// </summary>
        private bool CanSee(SubjectModel subject, AppUserModel appUser)
        {
            // The Admin check goes through the configured role provider by user name.
            return subject.SiteId == appUser.SiteId || Roles.IsUserInRole(User.Identity.Name, "Admin");
        }
        /// <summary>
        /// Finds the earliest time to offer for an appointment: it takes now plus 15 minutes
        /// through the service, rounds to a whole hour, moves late hours to 9:00 next day, keeps it
        /// at least 15 minutes ahead, converts it for the user, then clamps the hour.
        /// </summary>
        private DateTime GetMinTimeForAppointment(AppUserModel currentUser)
        {
            // round time to the hour

            var newTime = _service.ConvertTimeToUTC(currentUser.AppUserId, DateTime.UtcNow.AddMinutes(15));
            // Minutes above 30 round up to the next hour and below 30 round down; exactly 30
            // matches neither branch and keeps its minutes.
            if (newTime.Minute > 30)
            {
                newTime = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, newTime.AddHours(1).Hour, 0, 0, DateTimeKind.Utc);
            }
            else if (newTime.Minute < 30 && newTime.Minute >= 0)
            {
                newTime = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, newTime.Hour, 0, 0, DateTimeKind.Local);
            }

            // An hour of 23 moves to 9:00 on the next day.
            if (newTime.TimeOfDay.Hours > 22) // 11pm or later
                newTime = new DateTime(DateTime.UtcNow.AddDays(1).Year, DateTime.UtcNow.AddDays(1).Month, DateTime.UtcNow.AddDays(1).Day, 9, 0, 0, DateTimeKind.Local);
            // Rounding down can leave the time before the 15-minute lead, so it moves a day later.
            if (newTime < DateTime.UtcNow.AddMinutes(15))
                newTime = newTime.AddDays(1);

            // The remaining steps work on the time as converted by the service for this user.
            newTime = _service.ConvertTimeFromUTC(currentUser.AppUserId, newTime);

            // Early hours move to 8: 05:30 becomes 08:30.
            if (newTime.Hour <= 6)
            {
                newTime = newTime.AddHours(8 - newTime.Hour);
            }
            // Evening hours move back to 18: 21:00 becomes 18:00.
            if (newTime.Hour >= 20)
            {
                newTime = newTime.AddHours(18 - newTime.Hour);
            }

            return newTime;
        }

        /// <summary>
        /// Both values go to the view; the GET form and a failed enrollment post each call this so
        /// the time picker is always filled.
        /// </summary>
        private void SetMinAppointmentTime()
        {
            var currentUser = _service.GetAppUserByLoginName(User.Identity.Name);
            ViewBag.MinTime = GetMinTimeForAppointment(currentUser);
            ViewBag.CutOffTime = _service.ConvertTimeFromUTC(currentUser.AppUserId, DateTime.UtcNow.AddMinutes(15));  // 15 min before the first appt to create new subject
        }
        #endregion
    }
}

/*
 * Backs a calendar scheduler with JSON endpoints that list, create, update and delete appointments
 * for the signed-in user's site. Most actions look up the current user through a UserService the
 * controller builds itself, then pass that user or its SiteId to the injected ISchedulingService.
 * Times come in two forms: range bounds as Unix seconds, and appointment times as strings in a
 * fixed "UTC" text format. Each endpoint except Index needs an anti-forgery token and the Admin or
 * AppUser role.
 */
using System;
using System.Web.Mvc;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using Peldadex.ClinicalStudy.Base.Modules.Models.Schedule;
using System.Globalization;
using Peldadex.ClinicalStudy.Base.Modules.Models.User;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyVisit;
using System.Linq;

namespace Peldadex.ClinicalStudy.Base.Web.Controllers
{
    public class SchedulerController : Controller
    {

        private readonly ISchedulingService _service;

        /// <summary>
        /// The controller creates this itself rather than receiving it through the constructor, so
        /// each controller instance owns its own UserService.
        /// </summary>
        private readonly UserService _userService = new UserService();
        public SchedulerController(ISchedulingService service)
        {
            _service = service;
        }

        [Authorize(Roles = "Admin,AppUser")]
        public ActionResult Index()
        {

            return View();
        }

        [ValidateAntiForgeryTokenAttribute]
        [Authorize(Roles = "Admin,AppUser")]
        public JsonResult LoadCalendarEvents(double start, double end)
        {
            var first = ConvertFromUnixTimestamp(start);
            var last = ConvertFromUnixTimestamp(end);

            // If no user matches the name, user is null; the calls below pass it on unchecked, and
            // the site-based actions read user.SiteId straight away.
            var user = _userService.FindUserByName(User.Identity.Name);

            var items = _service.GetCalendarAppointmentsBySite(user, first, last);

            // Materialises the query here, so any lazy work in the service runs before the JSON is
            // serialised.
            var returnValue = items.ToArray();

            // AllowGet lets this JSON be returned to GET requests; the other actions use the
            // default, which refuses GET.
            return Json(returnValue, JsonRequestBehavior.AllowGet);
        }

        [Authorize(Roles = "Admin,AppUser")]
        [ValidateAntiForgeryTokenAttribute]
        public JsonResult GetCalendarSiteSubjects()
        {
            var user = _userService.FindUserByName(User.Identity.Name);

            var items = _service.GetActiveSubjectsForSiteFast(user.SiteId);

            return Json(items);
        }

        [ValidateAntiForgeryTokenAttribute]
        [Authorize(Roles = "Admin,AppUser")]
        public JsonResult GetSiteAppUsers()
        {
            var user = _userService.FindUserByName(User.Identity.Name);

            var items = _userService.GetSiteUsers(user.SiteId);

            // Only the ID and name fields go to the client, not the whole user record.
            var returnValue =
                items.Select(
                    u =>
                    new AppUserModel() { AppUserId = u.AppUserId, FirstName = u.FirstName, LastName = u.LastName }).ToList();

            return Json(returnValue);
        }

        [ValidateAntiForgeryTokenAttribute]
        [Authorize(Roles = "Admin,AppUser")]
        public JsonResult LoadAvailableVisitsForSubject(int subjectId)
        {
            var items = _service.GetAvailableVisitsForSubject(subjectId);
            // Each visit is cut down to its Name and VisitId for the dropdown data.
            var returnValue = items.Select(v => new VisitModel() {Name = v.Name, VisitId = v.VisitId}).ToList();
            return Json(returnValue);
        }

        [ValidateAntiForgeryTokenAttribute]
        [Authorize(Roles = "Admin,AppUser")]
        public void UpdateAppointment(int apointmentId, string title, string startTime, string endTime)
        {
            var start = GetDateTimeFromString(startTime);
            var end = GetDateTimeFromString(endTime);

            _service.UpdateAppointment(apointmentId, title, start, end);
        }

        [Authorize(Roles = "Admin,AppUser")]
        [ValidateAntiForgeryTokenAttribute]
        public JsonResult CreateAppointment(string title, string start, string end, bool allDay,
                                                 string description, int subject, int appUser, int visit)
        {
            var dateStart = GetDateTimeFromString(start);
            var dateEnd = GetDateTimeFromString(end);

            var creator = User.Identity.Name;

            var returnValue = _service.CreateAppointment(subject, visit, appUser, title, dateStart, dateEnd, description, creator);

            // The result is sent as its string form, whatever type the service returns.
            return Json(returnValue.ToString());
        }

        [ValidateAntiForgeryTokenAttribute]
        [Authorize(Roles = "Admin,AppUser")]
        public JsonResult DeleteAppointment(int appointmentId)
        {

            return Json(_service.DeleteAppointment(appointmentId));
        }

        /// <summary>
        /// The result has DateTimeKind.Unspecified; fractional seconds carry through AddSeconds.
        /// </summary>
        private static DateTime ConvertFromUnixTimestamp(double timestamp)
        {
            var origin = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return origin.AddSeconds(timestamp);
        }

        private DateTime GetDateTimeFromString(string dateIn)
        {
            // The first ParseExact value replaces this start value, and if both parses throw the
            // method throws instead.
            DateTime dateOut = DateTime.UtcNow;

            try
            {
                // Day and month names are read with the current UI culture, so input from another
                // culture fails here.
                dateOut = DateTime.ParseExact(dateIn, "ddd, dd MMM yyyy HH:mm:ss UTC", CultureInfo.CurrentUICulture);
            }
            catch
            {
                // This fallback takes a one-digit day such as "5", which the two-digit "dd"
                // pattern above rejects; if it also fails, the FormatException goes to the caller.
                dateOut = DateTime.ParseExact(dateIn, "ddd, d MMM yyyy HH:mm:ss UTC", CultureInfo.CurrentUICulture);
            }

            return dateOut;
        }
    }
}

/*
 * Exercises, as admin, the JSON actions behind the scheduler page. Enrol creates a subject, reads
 * its id from the URL after enrolment and takes the anti-forgery token from the Scheduler page.
 * Json posts with that token, so each test calls Enrol first. September reads a 30-day window of
 * events, given in Unix seconds, and turns them into rows. The second test also calls
 * SubjectService directly and checks the database through StudyApp.Sql.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services;
using Peldadex.Tests.Support;
using Xunit;

namespace Peldadex.Tests
{
    /// <summary>The calendar of a site and its appointments, as the scheduler page's script calls it.</summary>
    public class SchedulerTests
    {
        readonly StudyApp _app = StudyApp.LogOnAsAdmin();
        string _sid, _token;

        void Enrol()
        {
            _app.Enrol("Cal" + Guid.NewGuid().ToString("N").Substring(0, 6), "1975-01-02", "2027-09-06");
            // The subject id is read from the "sid" query value of the page reached after
            // enrolment.
            _sid = Regex.Match(_app.Url, "sid=(\\d+)").Groups[1].Value;
            string page = _app.Get(StudyApp.Root + "/Scheduler");
            Assert.Contains("<h2>Scheduler</h2>", page);
            _token = StudyApp.Token(page);
        }

        string Json(string action, IDictionary<string, string> fields)
        {
            fields["__RequestVerificationToken"] = _token;
            return _app.Post(StudyApp.Root + "/Scheduler/" + action, fields);
        }

        /// <summary>The events of September 2027 as (id, subject id, title, start) rows.</summary>
        List<string[]> September()
        {
            // The start is the window's first midnight, in seconds since the Unix epoch; the end
            // is 30 × 86400 = 2,592,000 seconds later.
            var start = (long)(new DateTime(2027, 9, 1) - new DateTime(1970, 1, 1)).TotalSeconds;
            string events = Json("LoadCalendarEvents", new Dictionary<string, string> { { "start", start.ToString() }, { "end", (start + 30 * 86400).ToString() } });
            // The groups capture id, title, SubjectId and start; the select reorders them into
            // (id, subject id, title, start).
            return Regex.Matches(events, "\"id\":(\\d+),\"title\":\"([^\"]*)\",.*?\"SubjectId\":(\\d+),.*?\"start\":(\\d+)")
                .Cast<Match>().Select(m => new[] { m.Groups[1].Value, m.Groups[3].Value, m.Groups[2].Value, m.Groups[4].Value }).ToList();
        }

        [Fact]
        public void RangeHoldsTheFirstAppointmentAndACreatedOneThatIsMovedAndDeleted()
        {
            Enrol();
            // Enrolment alone puts a Baseline appointment for this subject inside the window.
            Assert.Contains(September(), e => e[1] == _sid && e[2].EndsWith("Visit:Baseline"));

            string id = Json("CreateAppointment", new Dictionary<string, string>
            {
                { "title", "Extra" }, { "start", "Tue, 14 Sep 2027 14:00:00 UTC" }, { "end", "Tue, 14 Sep 2027 15:00:00 UTC" }, { "allDay", "false" },
                { "description", "desc" }, { "subject", _sid }, { "appUser", "1" }, { "visit", "2" }
            }).Trim('"');
            string[] created = September().Single(e => e[0] == id);
            Assert.Equal(_sid, created[1]);
            // Visit "2" gives a title ending in "Visit:Week 4".
            Assert.EndsWith("Visit:Week 4", created[2]);

            Json("UpdateAppointment", new Dictionary<string, string>
            {
                { "apointmentId", id }, { "title", "Moved" }, { "startTime", "Wed, 15 Sep 2027 16:00:00 UTC" }, { "endTime", "Wed, 15 Sep 2027 17:00:00 UTC" }
            });
            // Moving the appointment from 14:00 to 16:00 on the following day shifts its start by
            // 26 h = 93,600 seconds.
            Assert.Equal(long.Parse(created[3]) + 26 * 3600, long.Parse(September().Single(e => e[0] == id)[3]));

            // A successful delete answers with the literal true.
            Assert.Equal("true", Json("DeleteAppointment", new Dictionary<string, string> { { "appointmentId", id } }));
            Assert.DoesNotContain(September(), e => e[0] == id);
        }

        [Fact]
        public void ChoicesListTheSiteSubjectsUsersAndTheSubjectVisits()
        {
            Enrol();
            Assert.Contains("\"SubjectId\":" + _sid + ",", Json("GetCalendarSiteSubjects", new Dictionary<string, string>()));
            Assert.Contains("\"AppUserId\":1,\"SiteId\":0,\"RoleId\":null,\"FirstName\":\"Study\",\"LastName\":\"Admin\"", Json("GetSiteAppUsers", new Dictionary<string, string>()));
            string visits = Json("LoadAvailableVisitsForSubject", new Dictionary<string, string> { { "subjectId", _sid } });
            Assert.Equal(new[] { "Baseline", "Week 4", "Week 8" }, Regex.Matches(visits, "\"Name\":\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value));

            // Mapping the subject anew unlinks its old visits; the visits themselves stay.
            new SubjectService().MapAvailableSubjectVisits(int.Parse(_sid), new[] { 1 });
            visits = Json("LoadAvailableVisitsForSubject", new Dictionary<string, string> { { "subjectId", _sid } });
            Assert.Equal(new[] { "Baseline" }, Regex.Matches(visits, "\"Name\":\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Equal(2L, StudyApp.Sql("select count(*) from Visits where Name in ('Week 4', @p)", "Week 8"));
        }
    }
}

/*
 * Drives the running study app over HTTP as a logged-on admin: enrolment redirects to a summary
 * page, and the sid read from the session's final URL then keys the searches, a cross-site check
 * and the update. Random suffixes on last names keep runs against the shared database apart.
 * Alternative ids are checked as posted at enrolment and through their own add, update and delete
 * endpoints.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Peldadex.Tests.Support;
using Xunit;

namespace Peldadex.Tests
{
    /// <summary>Subjects: enrol, search, summary, update and alternative ids.</summary>
    public class SubjectTests
    {
        [Fact]
        public void SubjectIsEnrolledFoundSummarizedAndUpdated()
        {
            var app = StudyApp.LogOnAsAdmin();
            string last = "Lee" + Guid.NewGuid().ToString("N").Substring(0, 6);
            string summary = app.Enrol(last, "1990-02-03", "2027-01-05");
            // Enrol follows the redirect, so Url ends on the summary page; if no sid appears in
            // it, sid is empty and every later assertion fails.
            string sid = Regex.Match(app.Url, "sid=(\\d+)").Groups[1].Value;
            Assert.Contains("<h2>Subject " + sid + ": Ann " + last + "</h2>", summary);
            Assert.Contains("NIMH id MS-" + sid + ",", summary);
            // Whitespace is collapsed first so the pattern matches across markup line breaks; the
            // visits are expected on the first visit's day, 28 days later and 56 days later, at
            // the posted 09:00 start, shown month first.
            Assert.Matches("<td>Baseline</td><td>01/05/2027 09:00:00</td>.*<td>Week 4</td><td>02/02/2027 09:00:00</td>.*<td>Week 8</td><td>03/02/2027 09:00:00</td>",
                Regex.Replace(summary, "\\s+", " "));
            Assert.Contains("\"AltId\":\"X-1\",\"Description\":\"chart\",\"Comment\":\"c1\"", summary);
            Assert.Contains("\"AltId\":\"X-2\",\"Description\":\"lab\",\"Comment\":\"c2\"", summary);

            string byName = app.Post(StudyApp.Root + "/Subject/FindSubject", new Dictionary<string, string> { { "firstName", "Ann" }, { "lastName", last } });
            Assert.Contains("\"SubjectId\":" + sid + ",", byName);
            Assert.Contains("\"YearBorn\":1990,", byName);
            string byId = app.Post(StudyApp.Root + "/Subject/FindSubject", new Dictionary<string, string> { { "subjectId", sid } });
            Assert.Contains("\"LastName\":\"" + last + "\"", byId);

            // An app user of another site does not get the subject's summary.
            string site = Convert.ToString(StudyApp.Sql("insert into Sites (Name, Code, Status, TimeZoneId, TimeZoneOffset, SortOrder, CreatedOn) values (@p, @p, 1, 'America/New_York', -5, 9, now()); select last_insert_id()", "Far" + last));
            string login = "far" + Guid.NewGuid().ToString("N").Substring(0, 6);
            app.CreateUser(login, "1", site);
            var far = new StudyApp();
            far.LogOn(login, "secret1");
            // Only the absence of the last name is checked, so any page without the subject,
            // whether an error or a redirect, passes.
            Assert.DoesNotContain(last, far.Get(StudyApp.Root + "/Subject/Summary?sid=" + sid));

            // Fields copies the summary's hidden and text inputs, its request token included, so
            // only the three values set below differ from what is stored.
            var update = WebSession.Fields(summary);
            update["Gender"] = "F";
            update["Notes"] = "updated notes";
            update["DateOfBirth"] = "1992-02-03";
            Assert.Contains("Subject Updated.", app.Post(StudyApp.Root + "/Subject/UpdateSubject", update));
            summary = app.Get(StudyApp.Root + "/Subject/Summary?sid=" + sid);
            Assert.Contains("<p>updated notes</p>", summary);
            Assert.Contains("NIMH id MS-" + sid + ",", summary);
            Assert.Contains("\"YearBorn\":1992,", app.Post(StudyApp.Root + "/Subject/FindSubject", new Dictionary<string, string> { { "subjectId", sid } }));
        }

        [Fact]
        public void AlternativeIdsAreAddedUpdatedAndDeleted()
        {
            var app = StudyApp.LogOnAsAdmin();
            string summary = app.Enrol("Alt" + Guid.NewGuid().ToString("N").Substring(0, 6), "1991-03-04", "2027-01-06");
            string sid = Regex.Match(app.Url, "sid=(\\d+)").Groups[1].Value;
            string token = StudyApp.Token(summary);

            string added = app.Post(StudyApp.Root + "/Subject/AddSubjectAternativeId", new Dictionary<string, string>
            {
                { "__RequestVerificationToken", token }, { "SubjectId", sid }, { "AltId", "X-3" }, { "Description", "new" }, { "Comment", "" }
            });
            // The new row's key is read from the JSON reply; an unmatched pattern yields an empty
            // string, which the next assertion rejects.
            string id = Regex.Match(added, "\"SubjectAltNumberId\":(\\d+),\"SubjectId\":" + sid + ",\"AltId\":\"X-3\"").Groups[1].Value;
            Assert.NotEmpty(id);

            string updated = app.Post(StudyApp.Root + "/Subject/UpdateSubjectAternativeId", new Dictionary<string, string>
            {
                { "__RequestVerificationToken", token }, { "SubjectAltNumberId", id }, { "SubjectId", sid }, { "AltId", "X-3b" },
                { "Description", "newer" }, { "Comment", "k" }
            });
            Assert.Contains("\"AltId\":\"X-3b\",\"Description\":\"newer\",\"Comment\":\"k\"", updated);

            // The reply lists the subject's remaining ids: the deleted one must be gone while X-1
            // from enrolment stays.
            string deleted = app.Post(StudyApp.Root + "/Subject/DeleteSubjectAternativeId", new Dictionary<string, string>
            {
                { "__RequestVerificationToken", token }, { "subjectId", sid }, { "subjectAltNumberId", id }
            });
            Assert.DoesNotContain("X-3b", deleted);
            Assert.Contains("\"AltId\":\"X-1\"", deleted);
        }

        [Fact]
        public void SubjectWithoutDateOfBirthShowsTheFormAgain()
        {
            var app = StudyApp.LogOnAsAdmin();
            string last = "NoDob" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // With an empty date of birth the post returns the new subject form instead of
            // redirecting to a summary.
            string page = app.Enrol(last, "", "2027-01-05");
            Assert.Contains("<h2>New subject</h2>", page);
            Assert.Matches("The subject could not be created: \\w", page);
            Assert.Equal("[]", app.Post(StudyApp.Root + "/Subject/FindSubject", new Dictionary<string, string> { { "firstName", "Ann" }, { "lastName", last } }));
        }
    }
}

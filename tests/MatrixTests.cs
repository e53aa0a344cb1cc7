/*
 * Tests, as admin, the pages and JSON actions for visits, the forms mapped to them and their
 * order. CreateVisit posts a new visit, then reads the visit list to get both the anti-forgery
 * token and the new visit's id. Json posts with that token, so any test that uses Json must call
 * CreateVisit first. Every read adds a new Guid as "read", so the output cache never serves an
 * earlier response. Names pulls the "Name" values out of a JSON response in the order they appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Peldadex.Tests.Support;
using Xunit;

namespace Peldadex.Tests
{
    /// <summary>Visits and their forms (admin). The pages and JSON actions keep their 30 s output
    /// cache: each read here carries a parameter of its own.</summary>
    public class MatrixTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test logs on again.
        /// </summary>
        readonly StudyApp _app = StudyApp.LogOnAsAdmin();
        /// <summary>
        /// Stays null until CreateVisit sets it.
        /// </summary>
        string _token;

        static string Fresh()
        {
            return Guid.NewGuid().ToString("N");
        }

        string Visits()
        {
            return _app.Get(StudyApp.Root + "/Matrix/Visits?read=" + Fresh());
        }

        string CreateVisit(string code)
        {
            _app.Submit(_app.Get(StudyApp.Root + "/Matrix/VisitCreate"), "/Matrix/VisitCreate", new Dictionary<string, string>
            {
                { "Name", "Visit " + code }, { "Code", code }, { "Description", "d" }, { "VisitTypeId", "2" }, { "ArmId", "1" },
                { "DayFrom", "90" }, { "DayTo", "95" }, { "SortOrder", "9" }, { "Status", "1" }
            });
            string visits = Visits();
            _token = StudyApp.Token(visits);
            // Singleline lets ".*?" run across line breaks, from the name cell to the edit link.
            // Group 1 is the visit id, or empty when the row is not found.
            return Regex.Match(visits, "<td>Visit " + code + "</td>.*?/Matrix/VisitEdit/(\\d+)", RegexOptions.Singleline).Groups[1].Value;
        }

        string Json(string action, IDictionary<string, string> fields)
        {
            // Adds the token and a fresh "read" value to the caller's dictionary itself.
            fields["__RequestVerificationToken"] = _token;
            fields["read"] = Fresh();
            return _app.Post(StudyApp.Root + "/Matrix/" + action, fields);
        }

        static IEnumerable<string> Names(string json)
        {
            return Regex.Matches(json, "\"Name\":\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value);
        }

        [Fact]
        public void VisitIsCreatedEditedAndDeleted()
        {
            // "V" followed by six hex characters gives each run its own visit code.
            string code = "V" + Fresh().Substring(0, 6);
            string id = CreateVisit(code);
            // The cells are name, code and description, in that order.
            Assert.Contains("<td>Visit " + code + "</td><td>" + code + "</td><td>d</td>", Visits());

            string edit = _app.Get(StudyApp.Root + "/Matrix/VisitEdit/" + id);
            _app.Submit(edit, "/Matrix/VisitEdit/" + id, new Dictionary<string, string>
            {
                { "Description", "changed" }, { "VisitTypeId", "2" }, { "ArmId", "1" }, { "Status", "1" }
            });
            Assert.Contains("<td>Visit " + code + "</td><td>" + code + "</td><td>changed</td>", Visits());

            // The delete reuses the token that CreateVisit read from the list page.
            _app.Post(StudyApp.Root + "/Matrix/VisitDelete/" + id, new Dictionary<string, string> { { "__RequestVerificationToken", _token } });
            Assert.DoesNotContain(code, Visits());
        }

        [Fact]
        public void MatrixMapMarksAMappedFormAgainstItsVisit()
        {
            // Runs of whitespace are collapsed so the regexes below can match across lines.
            string map = Regex.Replace(_app.Get(StudyApp.Root + "/Matrix/MatrixMap?read=" + Fresh()), "\\s+", " ");
            // The visit names come from the header row after "Forms/Labs", in column order. An
            // index in this list therefore points to the same column in moodRow.
            var visits = Regex.Matches(Regex.Match(map, "Forms/Labs</th>(.*?)</tr>").Groups[1].Value, "<th>([^<]*)</th>").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            // "<td ?>" matches cells written with or without a space before ">".
            var moodRow = Regex.Matches(Regex.Match(map, "<th nowrap='nowrap'>Mood questionnaire</th>(.*?)</tr>").Groups[1].Value, "<td ?>(.*?)</td>")
                .Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            Assert.Equal("<b>X</b>", moodRow[visits.IndexOf("Baseline")]);
            Assert.Equal("&nbsp;", moodRow[visits.IndexOf("Week 4")]);
            Assert.Contains("<tr valign='top'><th>Blood panel</th>", map);
            // The map's div is closed where it ends.
            Assert.Contains("</table></div>", map);
            // Checks that every opening div in the map has a matching closing tag.
            Assert.Equal(Regex.Matches(map, "<div").Count, Regex.Matches(map, "</div>").Count);
        }

        [Fact]
        public void TwoFormsAndALabAreMappedToAVisitAndReadBack()
        {
            string id = CreateVisit("M" + Fresh().Substring(0, 6));
            Assert.Equal(new[] { "Mood questionnaire", "Sleep diary", "Intake" }, Names(Json("GetActiveForms", new Dictionary<string, string> { { "formType", "Form" } })));
            Assert.Equal(new[] { "Blood panel" }, Names(Json("GetActiveForms", new Dictionary<string, string> { { "formType", "Lab" } })));

            // One "ids" string carries forms and labs together; the two read-backs below split
            // them by type.
            Json("UpdateVisitMapping", new Dictionary<string, string> { { "visitId", id }, { "ids", "1,3,4" } });
            Assert.Equal(new[] { "Intake", "Mood questionnaire" }, Names(Json("GetVisitMappedForms", new Dictionary<string, string> { { "visitId", id } })));
            Assert.Equal(new[] { "Blood panel" }, Names(Json("GetVisitMappedLabs", new Dictionary<string, string> { { "visitId", id } })));

            // The second mapping replaces the first: only id 2 is left, and the lab is no longer
            // mapped.
            Json("UpdateVisitMapping", new Dictionary<string, string> { { "visitId", id }, { "ids", "2" } });
            Assert.Equal(new[] { "Sleep diary" }, Names(Json("GetVisitMappedForms", new Dictionary<string, string> { { "visitId", id } })));
            Assert.Empty(Names(Json("GetVisitMappedLabs", new Dictionary<string, string> { { "visitId", id } })));
        }

        [Fact]
        public void VisitFormsAreReordered()
        {
            string id = CreateVisit("O" + Fresh().Substring(0, 6));
            Json("UpdateVisitMapping", new Dictionary<string, string> { { "visitId", id }, { "ids", "1,2,4" } });
            string page = _app.Get(StudyApp.Root + "/Matrix/VisitFormsOrder?read=" + Fresh());
            Assert.Contains("name=\"VisitId\"", page);

            // Each key is a form id and its value is that form's new sort order: 1→3, 2→1, 4→2.
            _app.Post(StudyApp.Root + "/Matrix/SubmitSortOrderUpdate", new Dictionary<string, string>
            {
                { "__RequestVerificationToken", StudyApp.Token(page) }, { "VisitId", id }, { "1", "3" }, { "2", "1" }, { "4", "2" }
            });
            Assert.Contains("<h2>Visits and forms</h2>", _app.Get(StudyApp.Root + "/Matrix?read=" + Fresh()));
            string forms = Json("GetVisitMappedForms", new Dictionary<string, string> { { "visitId", id } });
            // Id 4 has sort order 2 but is not listed among the forms, so the two forms come back
            // as order 1 and then order 3.
            Assert.Equal(new[] { "Sleep diary", "Mood questionnaire" }, Names(forms));
            Assert.Contains("\"SortOrder\":1,\"FormId\":2", forms);
            Assert.Contains("\"SortOrder\":3,\"FormId\":1", forms);
        }
    }
}

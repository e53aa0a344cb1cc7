/*
 * Opens study forms from a visit page, fills them in and saves them. OpenVisit enrols a subject
 * and records the first appointment's id and the visit page URL. OpenForm sets that URL as Referer
 * before fetching a form, and the tests check that saving ends on that page. Save reposts the
 * form's own fields without its Question_ entries, adds the given answers and collapses whitespace
 * in the response. Column takes one of the three cells after "Baseline" on the visit page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Peldadex.Tests.Support;
using Xunit;

namespace Peldadex.Tests
{
    /// <summary>Study forms opened from the visit page: fill in, save and continue, save and finish.</summary>
    public class StudyFormTests
    {
        readonly StudyApp _app = StudyApp.LogOnAsAdmin();
        string _visit;
        string _apid;

        void OpenVisit()
        {
            string sid;
            _app.EnrolAndListFirstAppointment("Form" + Guid.NewGuid().ToString("N").Substring(0, 6), "2027-07-05", "2027-07-01", "2027-07-31", out sid, out _apid);
            _visit = StudyApp.Root + "/Study/Visit?sid=" + sid + "&apid=" + _apid;
        }

        string OpenForm(int formId)
        {
            _app.Referer = _visit;
            return _app.Get(StudyApp.Root + "/StudyForm/Form?apid=" + _apid + "&fid=" + formId);
        }

        string Save(string action, string form, params string[] answers)
        {
            // The old answers are removed so that only the given ones are posted. A list is used
            // instead of a dictionary so that a repeated key, such as two checkbox answers, is
            // kept.
            var body = WebSession.Fields(form).Where(f => !f.Key.StartsWith("Question_")).ToList();
            // The answers alternate between field name and value, so the array must have an even
            // length.
            for (int i = 0; i < answers.Length; i += 2) body.Add(new KeyValuePair<string, string>(answers[i], answers[i + 1]));
            return Regex.Replace(_app.Post(StudyApp.Root + "/StudyForm/" + action, body), "\\s+", " ");
        }

        static string Column(string visit, int column)
        {
            // Expects whitespace already collapsed; groups 1 to 3 are the three cells of the
            // Baseline row.
            var cells = Regex.Match(visit, "<tr> <td>Baseline</td> (<td>.*?</td>) (<td>.*?</td>) (<td>.*?</td>) </tr>").Groups;
            return cells[column].Value;
        }

        [Fact]
        public void FormIsSavedAndContinuedReopenedWithItsAnswersAndFinished()
        {
            OpenVisit();
            string form = OpenForm(1);
            Assert.Contains("<h2>Mood questionnaire</h2>", form);
            Assert.Contains("<table id=\"layout2\">", form);

            // Question_2 is posted twice, which gives two checked values.
            string visit = Save("SaveContinue", form, "Question_1", "1", "Question_2", "4", "Question_2", "5",
                "Question_3", "feels better", "Question_4", "2026-12-01");
            Assert.Equal(_visit, _app.Url);
            // After save-and-continue the form has moved from the first column to the second.
            Assert.Contains("Mood questionnaire", Column(visit, 2));
            Assert.DoesNotContain("Mood questionnaire", Column(visit, 1));

            form = OpenForm(1);
            // The checked values, in page order, are 1 from question 1, then 4 and 5 from question
            // 2.
            Assert.Equal(new[] { "1", "4", "5" }, Regex.Matches(form, "value=\"(\\d+)\"\\s+checked=\"checked\"").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Contains("name=\"Question_3\" value=\"feels better\"", form);
            Assert.Contains("name=\"Question_4\" value=\"2026-12-01\"", form);

            visit = Save("SaveFinish", form, "Question_1", "2", "Question_2", "6", "Question_3", "done", "Question_4", "2026-12-02");
            // After save-and-finish the form is in the third column, while Sleep diary is still in
            // the first.
            Assert.Contains("Mood questionnaire", Column(visit, 3));
            Assert.DoesNotContain("Mood questionnaire", Column(visit, 2));
            Assert.Contains("Sleep diary", Column(visit, 1));
        }

        [Fact]
        public void FormsAreLaidOutByTheirLayoutType()
        {
            OpenVisit();
            string horizontal = Regex.Replace(OpenForm(2), "\\s+", " ");
            Assert.Contains("<table id=\"layout1\">", horizontal);
            Assert.Contains("Under 5</label> <label>", horizontal);
            string twoColumns = Regex.Replace(OpenForm(3), "\\s+", " ");
            // In the two-column layout, both questions sit in one table row.
            Assert.Matches("<tr> <td>.*Referred by.*</td> <td>.*Reason for joining.*</td> </tr>", twoColumns);
        }
    }
}

/*
 * Drives the dynamic-form page over HTTP and checks what it writes to the MySQL database. Design
 * fills in the designer's fields, posts them and returns the new form's id, which it reads from
 * the response text. Pick then selects that id in the start-form drop-down and returns the
 * rendered page. Scalar reads single values back from the database, keyed by that same id. Each
 * test uses a new WebSession and a form name with a Guid in it, so runs do not share forms by
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MySqlConnector;
using Peldadex.Tests.Support;
using Xunit;

namespace Peldadex.Tests
{
    /// <summary>The dynamic-form web parts, driven through the example host page over HTTP.</summary>
    public class DynaFormTests
    {
        /// <summary>
        /// Built once, from the port that WebSession.Port returns for "DYNAFORM_PORT".
        /// </summary>
        static readonly string Page = "http://127.0.0.1:" + WebSession.Port("DYNAFORM_PORT") + "/Default.aspx";

        static object Scalar(string sql, int id)
        {
            using (var conn = new MySqlConnection("Server=127.0.0.1;Port=" + WebSession.Port("DB_PORT") + ";Database=dynaform;User ID=peldadex;Password=peldadex"))
            {
                conn.Open();
                var cmd = new MySqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@id", id);
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>Designs a form with a radio, a blank, a checkbox and a free-text question.</summary>
        static int Design(WebSession web, string name, string template)
        {
            var f = WebSession.Fields(web.Get(Page));
            f["formCreator$txtFormName"] = name;
            f["formCreator$txtFormTitle"] = name + " title";
            f["formCreator$ddlTemplate"] = template;
            f["formCreator$chkShowTotal"] = "on";
            // Every answer type starts as "1". Questions 3 and 4 are set to "2" and "3" further
            // down, and those later assignments win because they overwrite the same keys.
            for (int q = 1; q <= 5; q++) f["formCreator$ddlAnswerType" + q] = "1";
            f["formCreator$txtQuestion1"] = "How do you feel?";
            f["formCreator$txtAnswer1_1"] = "Good"; f["formCreator$txtAnswerValue1_1"] = "3";
            // The "&" lets the Pick test check that answer text comes back HTML-encoded.
            f["formCreator$txtAnswer1_2"] = "Bad & worse"; f["formCreator$txtAnswerValue1_2"] = "1";
            // This answer belongs to question 2, which has no question text; the first test
            // expects it not to be stored.
            f["formCreator$txtAnswer2_1"] = "Orphan answer"; f["formCreator$txtAnswerValue2_1"] = "9";
            f["formCreator$txtQuestion3"] = "What helps?"; f["formCreator$ddlAnswerType3"] = "2";
            f["formCreator$txtAnswer3_1"] = "Sleep"; f["formCreator$txtAnswerValue3_1"] = "2";
            f["formCreator$txtAnswer3_2"] = "Fish & chips"; f["formCreator$txtAnswerValue3_2"] = "5";
            f["formCreator$txtQuestion4"] = "Anything else?"; f["formCreator$ddlAnswerType4"] = "3";
            f["formCreator$btnSaveForm"] = "Save";
            // The assertion runs before int.Parse, so a page without "saved with id N" fails with
            // a clear message instead of a parse error.
            Match saved = Regex.Match(web.Post(Page, f), "saved with id (\\d+)");
            Assert.True(saved.Success, "the designer did not save the form");
            return int.Parse(saved.Groups[1].Value);
        }

        static string Pick(WebSession web, int formId)
        {
            var f = WebSession.Fields(web.Get(Page));
            f["ddlDynaStartForm"] = formId.ToString();
            f["btnApply"] = "OK";
            return web.Post(Page, f);
        }

        [Fact]
        public void DesignAFormSavesItsQuestionsAndSkipsOneWithoutText()
        {
            var web = new WebSession();
            int id = Design(web, "Design " + Guid.NewGuid().ToString("N"), "0");

            // Only questions 1, 3 and 4 have text, which gives 3 rows. The answers are the two of
            // question 1 plus the two of question 3, which gives 4 rows. The free-text question
            // adds none, and the orphan answer of question 2 adds none.
            Assert.Equal(3L, Scalar("select count(*) from BaseFormQuestion where BaseFormId = @id", id));
            Assert.Equal(4L, Scalar("select count(*) from QuestionAnswer qa join BaseFormQuestion fq on fq.QuestionId = qa.QuestionId where fq.BaseFormId = @id", id));
            Assert.Equal(0L, Scalar("select count(*) from Answer a join QuestionAnswer qa on qa.AnswerId = a.AnswerId join BaseFormQuestion fq on fq.QuestionId = qa.QuestionId where fq.BaseFormId = @id and a.Answer = 'Orphan answer'", id));
            Assert.Contains("Design", web.Get(Page));
        }

        [Fact]
        public void PickAFormShowsItInItsTemplateAndKeepsItWhenAppliedAgain()
        {
            var web = new WebSession();
            int id = Design(web, "Pick " + Guid.NewGuid().ToString("N"), "1");

            string page = Pick(web, id);
            Assert.Contains("How do you feel?", page);
            // Answer texts are shown as text.
            Assert.Contains(">Bad &amp; worse</label>", page);
            Assert.Contains(">Fish &amp; chips</label>", page);
            // Horizontal: both answers of the radio question stand in one table row.
            Assert.Matches("<tr>\\s*<td><input[^>]*formViewer\\$\\d+[^>]*value=\"3\"[^>]*/>.*?</td>\\s*<td><input[^>]*value=\"1\"", page);

            // The tool part shows the form that is set, so OK without a new pick keeps it.
            Assert.Matches("<option selected=\"selected\" value=\"" + id + "\">", page);
            // Reposts the returned page's own fields with the same id and no new choice.
            var f = WebSession.Fields(page);
            f["ddlDynaStartForm"] = id.ToString();
            f["btnApply"] = "OK";
            Assert.Contains("What helps?", web.Post(Page, f));
        }

        [Fact]
        public void FillInAFormTotalsAndSubmitsTheChosenValues()
        {
            var web = new WebSession();
            int id = Design(web, "Fill " + Guid.NewGuid().ToString("N"), "0");
            string page = Pick(web, id);
            Assert.Contains("Get Total", page);

            // Inputs are found by their values in the rendered page. Checkbox names end in "$0",
            // "$1" and so on, one per answer, so the second checkbox's name is made by replacing
            // "$0" with "$1".
            string radio = Regex.Match(page, "type=\"radio\" name=\"(formViewer\\$\\d+)\" value=\"3\"").Groups[1].Value;
            string sleep = Regex.Match(page, "type=\"checkbox\" name=\"(formViewer\\$\\d+\\$0)\" value=\"2\"").Groups[1].Value;
            var f = WebSession.Fields(page);
            f[radio] = "3";
            f[sleep] = "2";
            f[sleep.Replace("$0", "$1")] = "5";
            f["formViewer$btnTotal"] = "Get Total";
            // The expected total is 3 (radio) + 2 (Sleep) + 5 (Fish & chips) = 10.
            Assert.Matches("id=\"formViewer_lblTotal\"[^>]*>10<", web.Post(Page, f));

            // Dropping the total button leaves Submit as the only button posted. Dropping Sleep
            // leaves only the value-5 checkbox chosen.
            f.Remove("formViewer$btnTotal");
            f.Remove(sleep);
            f["formViewer$btnSubmit"] = "Submit";
            Assert.Contains("How do you feel?", web.Post(Page, f));
            // ScoreValue comes back as a string: "3" for the radio question, and "5|" for the
            // checkbox question, whose chosen value is followed by "|".
            Assert.Equal("3", Scalar("select s.ScoreValue from Score s join Question q on q.QuestionId = s.QuestionId where s.BaseFormId = @id and q.Question = 'How do you feel?'", id));
            Assert.Equal("5|", Scalar("select s.ScoreValue from Score s join Question q on q.QuestionId = s.QuestionId where s.BaseFormId = @id and q.Question = 'What helps?'", id));
        }
    }
}

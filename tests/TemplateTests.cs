/*
 * Builds a small form through the vertical and horizontal templates and walks the resulting
 * control tree to check which ASP.NET controls each question gets. SampleForm supplies one
 * question of each answer type plus one with none set, and All gathers controls of a type in
 * depth-first order, which the hidden-field order assertion relies on.
 */
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Peldadex.Common.Entities;
using Peldadex.Common.Template;
using Xunit;

namespace Peldadex.Tests
{
    /// <summary>How 003's templates build the controls of each question, by answer type and layout.</summary>
    /// <remarks>On Mono, System.Web's controls switch their domain to web configuration, which hides
    /// the test config file from the data tests: test.sh runs these in a run of their own.</remarks>
    [Trait("Run", "System.Web")]
    public class TemplateTests
    {
        static BaseDynaForm SampleForm()
        {
            // The title carries markup so the test can check that it comes out HTML-encoded.
            var form = new BaseDynaForm { Title = "T <b>", Description = "D", Directions = "Dir" };
            var radio = new Question { ID = 11, QuestionText = "Pick one", AnswersDisplay = Question.AnswerType.Radio, IsRequired = true };
            radio.AddAnswer(new Answer { ID = 1, QuestionId = 11, AnswerText = "Yes", Value = "2" });
            radio.AddAnswer(new Answer { ID = 2, QuestionId = 11, AnswerText = "No", Value = "0" });
            var check = new Question { ID = 12, QuestionText = "Pick many", AnswersDisplay = Question.AnswerType.CheckBox };
            check.AddAnswer(new Answer { ID = 3, QuestionId = 12, AnswerText = "A", Value = "1" });
            check.AddAnswer(new Answer { ID = 4, QuestionId = 12, AnswerText = "B", Value = "3" });
            form.AddQuestion(radio);
            form.AddQuestion(check);
            form.AddQuestion(new Question { ID = 13, QuestionText = "Say", AnswersDisplay = Question.AnswerType.FreeText });
            // No answer type is set here, yet this question still gets its ReqQ hidden field.
            form.AddQuestion(new Question { ID = 14, QuestionText = "None" });
            return form;
        }

        static T[] All<T>(Control root) where T : Control
        {
            var found = root.Controls.OfType<Control>().SelectMany(c => All<T>(c));
            // The root comes before its descendants and each child's subtree follows in turn, so
            // results keep the order the controls were added in.
            return (root is T ? new[] { (T)root } : new T[0]).Concat(found).ToArray();
        }

        [Fact]
        public void VerticalTemplateBuildsOneAnswerControlPerAnswerType()
        {
            Control c = new VerticalTemplate().LoadFormTemplate(SampleForm());

            var radio = All<RadioButtonList>(c).Single();
            Assert.Equal("11", radio.ID);
            Assert.Equal(RepeatDirection.Vertical, radio.RepeatDirection);
            Assert.Equal(new[] { "2", "0" }, radio.Items.Cast<ListItem>().Select(i => i.Value));

            var check = All<CheckBoxList>(c).Single();
            Assert.Equal("12", check.ID);
            Assert.Equal(new[] { "1", "3" }, check.Items.Cast<ListItem>().Select(i => i.Value));

            Assert.Equal("txtFreeText13", All<TextBox>(c).Single().ID);

            var hidden = All<HiddenField>(c);
            // Each question gets a ReqQ_ field in form order, and each checkbox answer adds a
            // field built from its id and text, placed between its question's field and the next.
            Assert.Equal(new[] { "ReqQ_11", "ReqQ_12", "hidden_ch_|3|A", "hidden_ch_|4|B", "ReqQ_13", "ReqQ_14" }, hidden.Select(h => h.ID));
            // The required radio question's flag is stored as the text form of the bool.
            Assert.Equal("True", hidden[0].Value);
            Assert.Contains(All<LiteralControl>(c), l => l.Text.Contains("T &lt;b&gt;"));
        }

        [Fact]
        public void HorizontalTemplateRepeatsAnswersSideBySide()
        {
            Control c = new HorizontalTemplate().LoadFormTemplate(SampleForm());

            Assert.Equal(RepeatDirection.Horizontal, All<RadioButtonList>(c).Single().RepeatDirection);
            Assert.Equal(RepeatDirection.Horizontal, All<CheckBoxList>(c).Single().RepeatDirection);
            // The free-text question still yields its single text box in the horizontal layout.
            Assert.Single(All<TextBox>(c));
        }
    }
}

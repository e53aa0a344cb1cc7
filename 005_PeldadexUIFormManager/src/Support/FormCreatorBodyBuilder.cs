/*
 * Builds the form designer as a flat list of controls, with literal HTML around them that draws
 * tables and fieldsets. The list holds the header fields, then five questions, each with five
 * answer rows, then the Save button and a message label. SaveClick reads every value back by its
 * fixed ID and builds a BaseDynaForm with all questions and answers. It stores the form through
 * DBHelper.SaveDynaForm and reports the new id in the label. GetFormControlsCollection must run on
 * each request, postback included, and its controls must sit in one container before the click is
 * raised, because the handler depends on the fields and IDs that this method creates.
 */
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Peldadex.Common.Entities;
using Peldadex.UI.FormManager.Util;

namespace Peldadex.UI.FormManager.Support
{
    /// <summary>
    /// Builds the form designer: the form's header fields, a fixed number of questions with their
    /// answers, and a Save button that stores them with DBHelper.SaveDynaForm. Control IDs are fixed,
    /// so the posted values come back to the same controls on postback.
    /// </summary>
    public class FormCreatorBodyBuilder : FormBase
    {
        /// <summary>
        /// Every one of these question and answer slots is read back and added on save, whether or
        /// not it was filled in.
        /// </summary>
        private const int QuestionCount = 5;
        private const int AnswerCount = 5;

        public string ParentURL { get; set; }
        public Page ParentPage { get; set; }

        private TextBox _name, _title, _description, _directions;
        private DropDownList _template;
        private CheckBox _showTotal;
        private Label _message;

        public List<Control> GetFormControlsCollection(bool isPostBack)
        {
            List<Control> controls = new List<Control>();
            controls.Add(new LiteralControl("<table>"));
            // AddRow returns the control it wraps, so the header inputs are kept in fields and
            // SaveClick can read them directly.
            _name = AddRow(controls, "Name", GetTextBox("txtFormName", string.Empty, 0, 300, false));
            _title = AddRow(controls, "Title", GetTextBox("txtFormTitle", string.Empty, 0, 300, false));
            _description = AddRow(controls, "Description", GetTextBox("txtFormDescription", string.Empty, 0, 300, false));
            _directions = AddRow(controls, "Directions", GetTextBox("txtFormDirections", string.Empty, 0, 300, false));
            // SaveClick parses the selected value with int.Parse, so the template list must give
            // integer text in its Value field.
            _template = AddRow(controls, "Template", GetDropDown("ddlTemplate", "Text", "Value", DBHelper.GetTemplateList(), false));
            _showTotal = AddRow(controls, "Show total", new CheckBox { ID = "chkShowTotal" });
            controls.Add(new LiteralControl("</table>"));

            for (int q = 1; q <= QuestionCount; q++)
            {
                controls.Add(new LiteralControl(string.Format("<fieldset><legend>Question {0}</legend><table>", q)));
                AddRow(controls, "Text", GetTextBox("txtQuestion" + q, string.Empty, 0, 300, false));
                AddRow(controls, "Directions", GetTextBox("txtQuestionDirections" + q, string.Empty, 0, 300, false));
                AddRow(controls, "Answer type", GetDropDown("ddlAnswerType" + q, "Key", "Value", AnswerTypes(), false));
                // The default order is the question's number. Answer orders below default to the
                // answer's number in the same way.
                AddRow(controls, "Order", GetTextBox("txtQuestionOrder" + q, q.ToString(), 0, 40, false));
                for (int a = 1; a <= AnswerCount; a++)
                {
                    controls.Add(new LiteralControl(string.Format("<tr><td>Answer {0}</td><td>", a)));
                    // AnswerId gives IDs such as txtAnswer3_2 for question 3, answer 2. The same q
                    // and a build the same ID when the values are read back.
                    controls.Add(GetTextBox(AnswerId("txtAnswer", q, a), string.Empty, 0, 200, false));
                    controls.Add(new LiteralControl(" value "));
                    controls.Add(GetTextBox(AnswerId("txtAnswerValue", q, a), string.Empty, 0, 40, false));
                    controls.Add(new LiteralControl(" order "));
                    controls.Add(GetTextBox(AnswerId("txtAnswerOrder", q, a), a.ToString(), 0, 40, false));
                    controls.Add(new LiteralControl("</td></tr>"));
                }
                controls.Add(new LiteralControl("</table></fieldset>"));
            }

            Button save = GetButton("btnSaveForm", "Save", true, false);
            // ASP.NET raises the click on a postback only if the button is created again with the
            // same ID, so this wiring has to be repeated on every request.
            save.Click += SaveClick;
            controls.Add(save);
            _message = new Label { ID = "lblFormCreatorMessage" };
            controls.Add(_message);
            return controls;
        }

        private void SaveClick(object sender, System.EventArgs e)
        {
            BaseDynaForm form = new BaseDynaForm();
            form.FormName = _name.Text;
            form.Title = _title.Text;
            form.Description = _description.Text;
            form.Directions = _directions.Text;
            form.TemplateId = int.Parse(_template.SelectedValue);
            form.ShowTotalScore = _showTotal.Checked;

            // The question and answer inputs are looked up from the container that holds the name
            // box. FindControl returns null for an ID that is not found there.
            Control root = _name.Parent;
            for (int q = 1; q <= QuestionCount; q++)
            {
                Question question = new Question();
                question.QuestionText = Text(root, "txtQuestion" + q);
                question.Directions = Text(root, "txtQuestionDirections" + q);
                // The answer-type list carries the enum's int as its value (see AnswerTypes), so
                // this parse and cast give back the chosen AnswerType.
                question.AnswersDisplay = (Question.AnswerType)int.Parse(((DropDownList)root.FindControl("ddlAnswerType" + q)).SelectedValue);
                // A blank or non-numeric order becomes 0 (see ToInt).
                question.Order = ToInt(Text(root, "txtQuestionOrder" + q));
                for (int a = 1; a <= AnswerCount; a++)
                {
                    Answer answer = new Answer();
                    answer.AnswerText = Text(root, AnswerId("txtAnswer", q, a));
                    answer.Value = Text(root, AnswerId("txtAnswerValue", q, a));
                    answer.Order = ToInt(Text(root, AnswerId("txtAnswerOrder", q, a)));
                    question.AddAnswer(answer);
                }
                form.AddQuestion(question);
            }

            int formId = DBHelper.SaveDynaForm(form, false);
            // The form name is HTML-encoded because a Label writes its Text into the page as it
            // is.
            _message.Text = string.Format("Form \"{0}\" saved with id {1}.", System.Web.HttpUtility.HtmlEncode(form.FormName), formId);
        }

        private static T AddRow<T>(List<Control> controls, string label, T control) where T : Control
        {
            controls.Add(new LiteralControl(string.Format("<tr><td>{0}</td><td>", label)));
            controls.Add(control);
            controls.Add(new LiteralControl("</td></tr>"));
            return control;
        }

        /// <summary>
        /// Display names are the keys and the enum ints are the values, which fits the Key text
        /// field and Value value field bound to the answer-type dropdown.
        /// </summary>
        private static Dictionary<string, int> AnswerTypes()
        {
            Dictionary<string, int> types = new Dictionary<string, int>();
            types.Add("Radio", (int)Question.AnswerType.Radio);
            types.Add("CheckBox", (int)Question.AnswerType.CheckBox);
            types.Add("FreeText", (int)Question.AnswerType.FreeText);
            return types;
        }

        private static string AnswerId(string prefix, int question, int answer)
        {
            return string.Format("{0}{1}_{2}", prefix, question, answer);
        }

        private static string Text(Control root, string id)
        {
            // Values are trimmed, so "  7 " reaches ToInt as "7". A missing ID makes FindControl
            // return null, and the cast then fails.
            return ((TextBox)root.FindControl(id)).Text.Trim();
        }

        private static int ToInt(string text)
        {
            int value;
            // TryParse leaves 0 in value when parsing fails, so "" and "abc" both give 0.
            int.TryParse(text, out value);
            return value;
        }
    }
}

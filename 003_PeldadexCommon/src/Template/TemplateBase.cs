/*
 * Shared builders for the form templates. Each returns a PlaceHolder that wraps one answer control
 * in literal table markup: a multiline text box for free text, or a check box or radio list built
 * from a question's answers. Derived templates call them per question and add the results to their
 * own control tree.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Peldadex.Common.Entities;

namespace Peldadex.Common.Template
{
    public  abstract class TemplateBase : Control
    {

        /// <summary>
        /// Prefix for the per-answer hidden field IDs written by GetCheckBoxBlock.
        /// </summary>
        public readonly string HIDDEN_CH = "hidden_ch_";

        internal Control GetFreeTextBlock(int questionId)
        {
            PlaceHolder ph = new PlaceHolder();

            ph.Controls.Add(new LiteralControl("<table width='100%'><tr><td width='100%'>"));


            TextBox txt = new TextBox();
            // Question 12, for example, gives txtFreeText12, so boxes stay distinct as long as
            // question IDs differ.
            txt.ID = "txtFreeText" + questionId;
            txt.TextMode = TextBoxMode.MultiLine;
            txt.Rows = 3;
            txt.Width = Unit.Percentage(100);
            txt.EnableViewState = true;

            ph.Controls.Add(txt);
            ph.Controls.Add(new LiteralControl("</table>"));

            return ph;
        }

        internal Control GetCheckBoxBlock(AnswerCollection list, RepeatDirection direction)
        {

            PlaceHolder ph = new PlaceHolder();

            ph.Controls.Add(new LiteralControl("<table width='100%'><tr><td width='100%'>"));
            CheckBoxList chklst = new CheckBoxList();
            chklst.EnableViewState = true;
            chklst.RepeatDirection = direction;
            // Reads the first answer, so the list must hold at least one; an empty list throws
            // ArgumentOutOfRangeException.
            chklst.ID = list[0].QuestionId.ToString();

            foreach (Answer a in list)
            {
                // The item text is HTML-encoded, while Value goes in as it is.
                chklst.Items.Add(new ListItem(HttpUtility.HtmlEncode(a.AnswerText), a.Value));
                HiddenField hidden = new HiddenField();
                // The hidden field ID joins the prefix, answer ID and answer text with '|'; the text
                // is encoded, as the ID is written into the page as it is.
                hidden.ID = string.Format("{0}|{1}|{2}", HIDDEN_CH, a.ID, HttpUtility.HtmlEncode(a.AnswerText));
                // Each answer's Value is also kept in its own hidden field outside the check box
                // list, one field per answer.
                hidden.Value = a.Value;                
                ph.Controls.Add(hidden);
            }


            ph.Controls.Add(chklst);
            ph.Controls.Add(new LiteralControl("</table>"));
            return ph;
        }

        internal Control GetRadioBlock(AnswerCollection list, RepeatDirection direction)
        {

            PlaceHolder ph = new PlaceHolder();

            ph.Controls.Add(new LiteralControl("<table width='100%'><tr><td width='100%'>"));

            RadioButtonList rblst = new RadioButtonList();
            rblst.EnableViewState = true;
            rblst.RepeatDirection = direction;
            // As in GetCheckBoxBlock, this needs a non-empty list and takes its ID from the first
            // answer's QuestionId. No hidden fields are written here.
            rblst.ID = list[0].QuestionId.ToString();
            foreach (Answer a in list)
            {
                rblst.Items.Add(new ListItem(HttpUtility.HtmlEncode(a.AnswerText), a.Value));
            }
            ph.Controls.Add(rblst);
            ph.Controls.Add(new LiteralControl("</table>"));
            return ph;
        }
    }

}

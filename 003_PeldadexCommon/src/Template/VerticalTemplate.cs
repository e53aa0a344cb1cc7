/*
 * Renders the form as server controls with answer lists stacked vertically. It writes a header
 * table of encoded title, description and directions, then adds a header row, a hidden ReqQ_ flag
 * and an answer block for each question, chosen by AnswersDisplay. Opening and closing tags sit in
 * separate LiteralControls, so they must stay added in this order for the table to be well formed.
 * The code matches HorizontalTemplate except for RepeatDirection.Vertical.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Peldadex.Common.Entities;

namespace Peldadex.Common.Template
{
    public class VerticalTemplate : TemplateBase, IDynaFormTemplate
    {
        public Control LoadFormTemplate(BaseDynaForm form)
        {
            PlaceHolder ph = new PlaceHolder();
            ph.Controls.Add(new LiteralControl(@"<div style='padding:5px;'>"));
            ph.Controls.Add(new LiteralControl(string.Format(@"<table width='100%'>
                            <tr><td colspan='2'><h2>{0}</h2></td></tr>
                            <tr><td colspan='2'><b><i>{1}</i></b></td></tr>
                            <tr><td colspan='2'><i>{2}</i></td></tr>", HttpUtility.HtmlEncode(form.Title), HttpUtility.HtmlEncode(form.Description), HttpUtility.HtmlEncode(form.Directions))));
            foreach (Question q in form.Questions)
            {
                // The asterisk span is written for every question; only its CSS visibility depends
                // on IsRequired.
                ph.Controls.Add(new LiteralControl(string.Format(@"<tr>
                                         <td colspan='2'>{0}<font color='red' style='visibility:{2}'>*</font></td></tr>
                                        <tr>
                                        <td><i>{1}</i></td></tr>
                                        <tr><td colspan='2'>", HttpUtility.HtmlEncode(q.QuestionText), HttpUtility.HtmlEncode(q.Directions),(q.IsRequired?"visible":"hidden"))));

                HiddenField reqHidden = new HiddenField();
                // Holds "True" or "False" under an ID built from the question ID, such as ReqQ_3
                // for question 3.
                reqHidden.Value = q.IsRequired.ToString();
                reqHidden.ID = "ReqQ_" + q.ID;
                ph.Controls.Add(reqHidden);

                // Questions whose AnswersDisplay is unset (0) or unknown get only their header and
                // hidden flag before the row is closed.
                switch (q.AnswersDisplay)
                {
                    case Question.AnswerType.Radio:
                        ph.Controls.Add(GetRadioBlock(q.Answers, RepeatDirection.Vertical));
                        break;
                    case Question.AnswerType.CheckBox:
                        ph.Controls.Add(GetCheckBoxBlock(q.Answers, RepeatDirection.Vertical));
                        break;
                    case Question.AnswerType.FreeText:
                        ph.Controls.Add(GetFreeTextBlock(q.ID));
                        break;                
                }
                ph.Controls.Add(new LiteralControl("</td></tr>"));
            }
            ph.Controls.Add(new LiteralControl("</table></div>"));
            return ph;
        }
    }
}

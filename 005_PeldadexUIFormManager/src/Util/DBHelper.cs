/*
 * Static helpers that save a form with its questions and answers through FormsManagement, and that
 * build ListItem lists for drop-downs. SaveDynaForm creates the form entry only for a new form and
 * stores the returned ID on dForm. It then saves each question that has text, saves and relates
 * each answer to that question, and finally relates the question to the form. Questions and
 * answers with empty text are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using Peldadex.Common.Entities;
using System.Web.UI.WebControls;

namespace Peldadex.UI.FormManager.Util
{
    public class DBHelper
    {
        public static int SaveDynaForm(BaseDynaForm dForm, bool isEditing)
        {
            if (!isEditing)
            {
                dForm.ID = DB.Form.FormsManagement.CreateFormEntry(dForm.FormName, dForm.Title, dForm.Description, dForm.Directions, dForm.TemplateId, dForm.ShowTotalScore);
            }

            foreach (Question q in dForm.Questions)
            {
                if (!string.IsNullOrEmpty(q.QuestionText))
                {
                    // CreateQuestion receives the current q.ID, and its return replaces it, so the
                    // question's ID is set before any answer is related to it.
                    q.ID = DB.Form.FormsManagement.CreateQuestion(q.ID, q.QuestionText, q.Directions, (int)q.AnswersDisplay, q.Order);
                    //create answers
                    foreach (Answer a in q.Answers)
                    {
                        if (!string.IsNullOrEmpty(a.AnswerText))
                        {
                            //create new answer
                            a.ID = DB.Form.FormsManagement.CreateAnswer(a.AnswerText, a.Value, a.Order);
                            //relate
                            DB.Form.FormsManagement.RelateAnswerToQuestion(a.ID, q.ID);
                        }
                    }
                    // Each question is related to the form only after its answers, using dForm.ID,
                    // which is set above for a new form.
                    DB.Form.FormsManagement.RelateQuestionToForm(q.ID, dForm.ID);
                }                
            }
            // For a new form this is the ID just created; when editing, it is the ID the caller
            // set on dForm.
            return dForm.ID;
        }

        internal static List<ListItem> GetTemplateList()
        {
            List<ListItem> controls = new List<ListItem>();           
                
                ListItem li = new ListItem();
                li.Text = "--Select--";
                // The placeholder uses -1 so it differs from both layout values, 0 and 1.
                li.Value = "-1";
                controls.Add(li);

                li = new ListItem();
                li.Text = "Vertical";
                li.Value = "0";
                controls.Add(li);

                li = new ListItem();
                li.Text = "Horizontal";
                li.Value = "1";
                controls.Add(li);

            return controls;            
        }

        internal static List<ListItem> GetDynaFormsList()
        {
            List<ListItem> controls = new List<ListItem>();

            ListItem li = new ListItem();
            li.Text = "--Select Form--";
            // Forms follow the placeholder in the order GetDynaForms returns them, each valued by
            // its ID as text, so values match the string StartFormID the toolbar reads and writes.
            li.Value = "0";
            controls.Add(li);
            BaseDynaFormCollection forms = DB.Form.FormsManagement.GetDynaForms();
            foreach (BaseDynaForm f in forms)
            {
                li = new ListItem();
                li.Text = f.FormName;
                li.Value = f.ID.ToString();
                controls.Add(li);
            }            
            return controls;
        }
    }
}

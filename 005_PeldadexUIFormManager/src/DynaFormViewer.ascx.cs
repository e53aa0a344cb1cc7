/*
 * Renders a stored dynamic form as a SharePoint web part and saves the answers as XML. On every
 * load, OnLoad fetches the form named by StartFormID and builds its questions into the shared
 * phRoot placeholder through a vertical or horizontal template. It wraps that in an UpdatePanel
 * backed by a ScriptManager that CreateChildControls finds or adds. Clicking Submit walks phRoot
 * for the selected list items, turns them into Score objects, serialises them to XML, saves them
 * and redirects. The optional Get Total button sums the numeric values of selected items, and any
 * exception caught during setup replaces the output with its message.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint.WebPartPages;

using Peldadex.Common.Template;

using Peldadex.Common.Entities;
using Peldadex.DB.Form;
using Peldadex.UI.FormManager.Util;
using Peldadex.UI.FormManager.Support;
using System.Text;
using System.Security;
using Microsoft.SharePoint;

namespace Peldadex.UI.FormManager
{
    [Guid("bf550f10-822e-4032-90b6-ddfc59cfc2a8")]
    public class DynaFormViewer : BaseWebPart
    {
        /// <summary>
        /// Set only by HandleException; once true, CreateChildControls and OnLoad do nothing, so
        /// the error message stays the only output.
        /// </summary>
        private bool _error = false;

        /// <summary>
        /// Holds the page's existing ScriptManager or the one CheckScriptManager added; the
        /// UpdatePanel built in OnLoad needs one on the page.
        /// </summary>
        ScriptManager scriptManager;
        /// <summary>
        /// Raw "cid" request value; it stays "-1" when the request carries none and is converted to
        /// an int in SubmitForm.
        /// </summary>
        string _currentClientId = "-1";
        /// <summary>
        /// Single root of the rendered form: LoadForm fills it, and SubmitForm and GetFormTotal
        /// read the selected answers back from it, so both walkers depend on its child layout.
        /// </summary>
        PlaceHolder phRoot = new PlaceHolder();
        /// <summary>
        /// Static, so one value is shared by every instance in the application; SubmitForm copies
        /// it into each Score.
        /// </summary>
        static int _formId = 0;

        string _afterSubmitUrl = null;
        /// <summary>
        /// Editable per page for all users through the custom property tool part; the getter maps
        /// null to an empty string, and empty means SaveFormScore reloads the current page instead.
        /// </summary>
        [WebDescription("If blank will stay on the same form.")]
        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(true)]
        [Category(Constants.CUSTOM_PROPERTY)]
        [WebDisplayName("Navigate After Submit")]
        public string AfterSumitUrl
        {
            get
            {
                if (_afterSubmitUrl == null)
                {
                    _afterSubmitUrl = string.Empty;
                }
                return _afterSubmitUrl;
            }
            set
            {
                _afterSubmitUrl = value;
            }
        }

        #region Properties

        string _startFormID = null;
        /// <summary>
        /// Hidden from the tool pane because WebBrowsable is false; the getter falls back to "1",
        /// and OnLoad converts the value with Convert.ToInt32, so a non-numeric value throws there
        /// and is shown through HandleException.
        /// </summary>
        [Category(Constants.CUSTOM_PROPERTY)]
        [WebDescription("Form ID to load first")]
        [WebDisplayName("Start Form ID")]
        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(false)]
        public string StartFormID
        {
            get
            {
                if (_startFormID == null)
                {
                    _startFormID = "1";
                }
                return _startFormID;
            }
            set
            {
                _startFormID = value;
            }
        }
        #endregion

        /// <summary>
        /// Login name of the current user, captured in OnLoad and written as the userId attribute
        /// of the saved XML.
        /// </summary>
        private string _userId = string.Empty;
        #region Constructor
        /// <summary>
        /// Default constructor.
        /// </summary>
        public DynaFormViewer()
        {
            // All lets every property, not only those marked non-sensitive, be included when the
            // web part is exported.
            this.ExportMode = WebPartExportMode.All;
        }

        #endregion

        #region Overrides

        #region Controls

        protected override void CreateChildControls()
        {
            if (_error != true)
            {
                try
                {
                    // HttpRequest's indexer searches the query string, form, cookies and server
                    // variables, so a "cid" from any of them is taken.
                    _currentClientId = this.Page.Request["cid"] != null ? this.Page.Request["cid"].ToString() : "-1";
                    base.CreateChildControls();
                    // Must run before OnLoad adds the UpdatePanel, which fails without a
                    // ScriptManager on the page.
                    CheckScriptManager();
                    // Emptied so a repeated CreateChildControls call does not leave an earlier
                    // form in phRoot before LoadForm fills it again.
                    phRoot.Controls.Clear();
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            }
        }

        private void CheckScriptManager()
        {
            // If the page has a ScriptManager on it, use it.
            if (this.Page != null)
            {
                // A page may hold only one ScriptManager, so an existing one, for example from the
                // master page, is reused.
                scriptManager = ScriptManager.GetCurrent(this.Page);

                if (scriptManager == null)
                {
                    // If not, add a new ScriptManager to the child control collection of the custom control.
                    scriptManager = new ScriptManager();
                    scriptManager.ID = "ScriptManager1";
                    scriptManager.EnablePartialRendering = true;
                    Controls.Add(scriptManager);
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (_error != true)
            {
                try
                {
                    base.OnLoad(e);
                    // Makes sure CreateChildControls, and with it the ScriptManager check and the
                    // cid read, has run before the form is built.
                    this.EnsureChildControls();
                    _userId = Context.User.Identity.Name;
                    this.Controls.Add(new LiteralControl("<div style='width:100%'>"));
                    // The form is rebuilt on every request, postbacks included, because
                    // dynamically added controls must exist again for their posted values and
                    // their Click events, which fire after Load, to be restored.
                    BaseDynaForm dynaForm = FormsManagement.GetBaseFormById(Convert.ToInt32(StartFormID));
                    UpdatePanel containerUpdatePanel = new UpdatePanel();
                    FormTemplate template = new FormTemplate();
                    // Instantiated into a throwaway placeholder; the template only has to be
                    // assigned, while the real content is added directly to
                    // ContentTemplateContainer below.
                    template.InstantiateIn(new PlaceHolder());
                    containerUpdatePanel.ContentTemplate = template;
                    containerUpdatePanel.ContentTemplateContainer.Controls.Add(LoadForm(dynaForm));
                    containerUpdatePanel.EnableViewState = true;
                    this.Controls.Add(containerUpdatePanel);
                    this.Controls.Add(new LiteralControl("</div>"));
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            }
        }

        /// <summary>
        /// Builds the Get Total button and the lblTotal label that btnTotal_Click writes the sum
        /// into.
        /// </summary>
        private Control ShowTotalBlock()
        {
            PlaceHolder ph = new PlaceHolder();
            ph.Controls.Add(new LiteralControl("&nbsp;&nbsp;"));

            Button cmd = new Button();
            cmd.ID = "btnTotal";
            cmd.Text = "Get Total";
            cmd.Click += new EventHandler(btnTotal_Click);
            // False renders a plain button that posts back through script, so it does not act as
            // the form's default submit button on Enter.
            cmd.UseSubmitBehavior = false;

            ph.Controls.Add(cmd);

            ph.Controls.Add(new LiteralControl(" <span style='font-weight:bold; padding:5px;'> Score Total: <u>"));

            Label ltrTotal = new Label();
            ltrTotal.Font.Bold = true;

            ltrTotal.ID = "lblTotal";
            ph.Controls.Add(ltrTotal);
            ph.Controls.Add(new LiteralControl("</u></span>"));
            return ph;
        }
        private void btnTotal_Click(object sender, EventArgs e)
        {
            // Looked up by its plain ID within this control's naming container.
            Label ltrl = this.FindControl("lblTotal") as Label;
            if (ltrl != null)
            {
                ltrl.Text = GetFormTotal(phRoot).ToString();
            }
        }

        /// <summary>
        /// Recursive sum over the subtree: containers are descended, each selected RadioButtonList
        /// item adds its value, and if the control passed in is a CheckBoxList its selected items
        /// are added too. For example, lists with "3" and "4" selected give 7. Convert.ToInt64
        /// throws on an item value that is not a whole number.
        /// </summary>
        private long GetFormTotal(Control ctlParent)
        {
            long score = 0;
            foreach (Control c in ctlParent.Controls)
            {
                Console.Out.WriteLine("Control Type:" + c.GetType().Name);

                // Controls with children are only descended into, so the RadioButtonList branch
                // applies to leaf controls.
                if (c.HasControls())
                {
                    score += GetFormTotal(c);
                }
                else if (c is RadioButtonList)
                {
                    RadioButtonList rdb = c as RadioButtonList;
                    foreach (ListItem li in rdb.Items)
                    {
                        if (li.Selected)
                        {
                            score += Convert.ToInt64(li.Value);
                        }
                    }
                }
            }

            if (ctlParent is CheckBoxList)
            {
                CheckBoxList cbl = ctlParent as CheckBoxList;
                foreach (ListItem li in cbl.Items)
                {
                    if (li.Selected)
                    {
                        score += Convert.ToInt64(li.Value);
                    }
                }
            }
            return score;
        }

        /// <summary>
        /// TemplateId 0 selects the vertical layout and 1 the horizontal; any other value returns
        /// just a message with no Submit button and leaves phRoot unused. Otherwise the template
        /// output is followed by a centred Submit button and, when ShowTotalScore is set, the total
        /// block, and phRoot itself is returned.
        /// </summary>
        private Control LoadForm(BaseDynaForm form)
        {
            switch (form.TemplateId)
            {
                case 0:
                    VerticalTemplate vt = new VerticalTemplate();
                    phRoot.Controls.Add(vt.LoadFormTemplate(form));
                    break;
                case 1:
                    HorizontalTemplate ht = new HorizontalTemplate();
                    phRoot.Controls.Add(ht.LoadFormTemplate(form));
                    break;
                default:
                    return new LiteralControl("<div>Form template not found</div>");
            }
            phRoot.Controls.Add(new LiteralControl(@"
                <div style='text-align:center;'>
                "));
            Button cmd = new Button();
            cmd.ID = "btnSubmit";
            cmd.Text = "Submit";
            cmd.Click += new EventHandler(btnSubmit_Click);
            phRoot.Controls.Add(cmd);
            if (form.ShowTotalScore == true)
            {
                phRoot.Controls.Add(ShowTotalBlock());
            }
            phRoot.Controls.Add(new LiteralControl("</div>"));

            return phRoot;
        }

        private void btnSubmit_Click(object sender, EventArgs e)
        {

            Console.Out.WriteLine("Fill the Score object...");
            SubmitForm();
        }

        /// <summary>
        /// Walks phRoot three levels down. A DropDownList at the second level sets who the
        /// following scores are for, and RadioButtonList or CheckBoxList controls one level further
        /// become Score objects whose QuestionId is parsed from the list's ID. Because scoreFor and
        /// scoreForId carry over between iterations, a question takes the last dropdown selection
        /// met before it in control order, or 0 and empty if none came first.
        /// </summary>
        private void SubmitForm()
        {
            int clientId = Convert.ToInt32(_currentClientId);
            ScoreCollection scoreCol = new ScoreCollection();
            int scoreForId = 0;
            string scoreFor = string.Empty;

            foreach (Control c in phRoot.Controls)
            {
                if (c.HasControls())
                {

                    foreach (Control c1 in c.Controls)
                    {
                        Score score = new Score();

                        //Populate ScoreFor-> UserOrTeamId from lookup DropDown

                        if (c1 is DropDownList)
                        {
                            DropDownList ddlScoreFor = c1 as DropDownList;
                            // Convert.ToInt32 throws if the selected value is not a number.
                            scoreForId = Convert.ToInt32(ddlScoreFor.SelectedValue);
                            scoreFor = ddlScoreFor.SelectedItem.Text;
                        }

                        if (c1.HasControls())
                        {
                            foreach (Control c2 in c1.Controls)
                            {
                                if (c2 is RadioButtonList)
                                {
                                    RadioButtonList rdb = c2 as RadioButtonList;
                                    score.QuestionId = Convert.ToInt32(rdb.ID);
                                    score.FormId = _formId;
                                    score.EnteredByName = this.Context.User.Identity.Name;

                                    foreach (ListItem li in rdb.Items)
                                    {
                                        // Appends each selected value to ScoreValue; a radio list
                                        // has at most one selection.
                                        if (li.Selected)
                                            score.ScoreValue += li.Value;
                                    }

                                    score.ScoreForName = scoreFor;
                                    score.ScoreForId = scoreForId;

                                    // Lists whose ID parses to 0 or less are skipped.
                                    if (score.QuestionId > 0)
                                        scoreCol.Add(score);
                                }
                                else if (c2 is CheckBoxList)
                                {
                                    CheckBoxList cbl = c2 as CheckBoxList;
                                    score.QuestionId = Convert.ToInt32(cbl.ID);
                                    score.FormId = _formId;
                                    score.EnteredByName = this.Context.User.Identity.Name;

                                    foreach (ListItem li in cbl.Items)
                                    {
                                        // Each selected value is followed by a pipe, so selecting
                                        // "2" and "5" appends "2|5|".
                                        if (li.Selected)
                                            score.ScoreValue = score.ScoreValue + li.Value + "|";
                                    }

                                    score.ScoreForName = scoreFor;
                                    score.ScoreForId = scoreForId;

                                    if (score.QuestionId > 0)
                                        scoreCol.Add(score);
                                }
                            }
                        }
                    }
                }
            }
            SaveFormScore(scoreCol);
        }

        /// <summary>
        /// Response.Redirect ends the current response, so nothing runs after it; with no
        /// AfterSumitUrl the current URL is reloaded with a fresh GET, which shows the form empty
        /// again.
        /// </summary>
        private void SaveFormScore(ScoreCollection scores)
        {
            string scoreXml = BuildScoreXML(scores);
            FormsManagement.SaveScore(scoreXml);
            if (!string.IsNullOrEmpty(AfterSumitUrl))
            {
                if (this.Parent.Page != null)
                {
                    this.Parent.Page.Response.Redirect(AfterSumitUrl);
                }
            }
            else
            {
                if (this.Parent.Page != null)
                {
                    this.Parent.Page.Response.Redirect(this.Parent.Page.Request.Url.AbsoluteUri);
                }
            }
        }

        /// <summary>
        /// Output shape: ROOT, one score element carrying formId and userId, and a question element
        /// per Score, e.g. &lt;question questionId="12"&gt;2|5|&lt;/question&gt;.
        /// SecurityElement.Escape replaces XML special characters in the string values; QuestionId
        /// is an int and needs none.
        /// </summary>
        private string BuildScoreXML(ScoreCollection scores)
        {
            StringBuilder xmlBuild = new StringBuilder();

            xmlBuild.AppendLine(string.Format("<ROOT><score formId = \"{0}\" userId = \"{1}\"><questions>", SecurityElement.Escape(StartFormID), SecurityElement.Escape(_userId)));

            foreach (Score score in scores)
            {
                xmlBuild.AppendLine(string.Format("<question questionId=\"{0}\">{1}</question>", score.QuestionId, SecurityElement.Escape(score.ScoreValue)));
            }
            xmlBuild.AppendLine("</questions></score></ROOT>");

            return xmlBuild.ToString();
        }

        /// <summary>
        /// Returns three tool parts in display order: the custom property part, which lists the
        /// WebBrowsable properties such as Navigate After Submit, then the standard web part
        /// settings, then DynaFormToolBar.
        /// </summary>
        public override Microsoft.SharePoint.WebPartPages.ToolPart[] GetToolParts()
        {
            base.GetToolParts();

            ToolPart[] toolpartsNew = new ToolPart[3];

            WebPartToolPart wptp = new WebPartToolPart();
            CustomPropertyToolPart custom = new CustomPropertyToolPart();
            toolpartsNew[0] = custom;
            toolpartsNew[1] = wptp;
            toolpartsNew[2] = new DynaFormToolBar();

            return toolpartsNew;
        }

        #endregion

        #region Exception handling Code
        /// <summary>
        /// Replaces every child control, including any ScriptManager added here, so the exception
        /// message is the only output.
        /// </summary>
        private void HandleException(System.Exception ex)
        {
            _error = true;
            this.Controls.Clear();
            this.Controls.Add(new LiteralControl(ex.Message));
        }
        #endregion

        #endregion

    }
}

/*
 * Builds a web part that lists form controls from a body builder inside an UpdatePanel, wrapped in
 * a scrolling bordered div and followed by a credit line. OnLoad calls EnsureChildControls so the
 * controls exist during load. CreateChildControls first gives the builder the page and its URL,
 * then asks it for controls. Before the panel is added, it keeps the page's ScriptManager or adds
 * one so the UpdatePanel can do partial rendering. An exception in either step goes to
 * HandleException, which sets _error, after which both methods do nothing.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Peldadex.UI.FormManager.Support;

namespace Peldadex.UI.FormManager
{
    [Guid("f2ba0029-ab61-4e8b-a879-0fcdc6b2412e")]
    public class FormCreator : BaseWebPart
    {
        ScriptManager scriptManager;
        bool _error = false;
        private string _PoweredBy = null;
        private readonly FormCreatorBodyBuilder _bodyBuilder = new FormCreatorBodyBuilder();
        
        #region Properties
        [WebDescription("Web Part Supported by:")]
        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(true)]
        [WebDisplayName("PowerdBy")]
        [Category(Util.Constants.CUSTOM_PROPERTY)]
        public string PoweredBy
        {
            get
            {
                // Only null brings in the default, so an empty string set through the property
                // stays empty and nothing follows "Powerd by:".
                if (_PoweredBy == null)
                {
                    _PoweredBy = "<a href='http://formsvendor.example'>Forms Vendor Inc.</a>";
                }
                return _PoweredBy;
            }
            set
            {
                _PoweredBy = value;
            }
        }
        
        #endregion
        public FormCreator()
        {
            // Export mode All lets every personalizable property, PoweredBy included, be written
            // into an exported part definition.
            this.ExportMode = WebPartExportMode.All;
        }    
        protected override void CreateChildControls()
        {
            if (!_error)
            {
                try
                {
                    base.CreateChildControls();
                    
                    // The builder is this part's own, so the values belong to this request.
                    _bodyBuilder.ParentURL = Page.Request.Url.AbsoluteUri;
                    _bodyBuilder.ParentPage = Page;

                    // This runs before the UpdatePanel is added, because an UpdatePanel needs a
                    // ScriptManager on the page.
                    CheckScriptManager();

                    AddClientScript();

                    Controls.Add(new LiteralControl("<div style='overflow:scroll; border-width:1px; border-color:Navy; border-style:solid;'>"));

                    UpdatePanel update = new UpdatePanel();
                    Util.FormTemplate template = new Util.FormTemplate();
                    
                    template.InstantiateIn(new PlaceHolder());
                    update.ContentTemplate = template;

                    // Each builder control goes into the panel's template container, so a postback
                    // from it refreshes only this panel.
                    foreach (Control cntrl in GetControls())
                    {
                        cntrl.EnableViewState = true;
                        update.ContentTemplateContainer.Controls.Add(cntrl);
                    }
                    update.EnableViewState = true;

                    Controls.Add(update);

                    // The next literal closes the div opened here and the outer scrolling div.
                    Controls.Add(new LiteralControl(string.Format("<br/><div>Powerd by: {0}", PoweredBy)));
                    Controls.Add(new LiteralControl("</div></div>"));
                }
                catch (Exception ex)
                {
                   HandleException(ex);
                }
            }
        }

        private void AddClientScript()
        {
            string script = @"
            <script type='text/javascript'>
                function AddNewQuestion(id){
                    alert(id);
                }
            </script>
            ";
            Controls.Add(new LiteralControl(script));
        }

        private void CheckScriptManager()
        {
            if (this.Page != null)
            {
                // A page may hold only one ScriptManager, so a new one with partial rendering is
                // added only when GetCurrent finds none.
                scriptManager = ScriptManager.GetCurrent(this.Page);
                if (scriptManager == null)
                {
                    scriptManager = new ScriptManager();
                    
                    scriptManager.ID = "ScriptManager1";

                    scriptManager.EnablePartialRendering = true;

                    this.Controls.Add(scriptManager);
                }
            }
        }

        private void BuildWebPartBody()
        {
            // Adds the builder's controls straight to this part, outside any UpdatePanel or
            // wrapping div.
            List<Control> controls = _bodyBuilder.GetFormControlsCollection(this.Page.IsPostBack);
            foreach (Control item in controls)
            {
                this.Controls.Add(item);
            }

        }

        private List<Control> GetControls()
        {
            // IsPostBack is passed so the builder can tell a first request from a postback when it
            // makes the controls.
            return _bodyBuilder.GetFormControlsCollection(this.Page.IsPostBack);
        }       

        protected override void OnLoad(EventArgs e)
        {
            if (!_error)
            {
                try
                {
                    base.OnLoad(e);
                    // EnsureChildControls runs CreateChildControls only if it has not run yet, so
                    // the controls are built once and exist by the end of load.
                    this.EnsureChildControls();
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            }
        }

        private void HandleException(Exception ex)
        {
            _error = true;
            // Clearing first drops any half-built markup, such as an opened div, so the exception
            // message shows alone.
            this.Controls.Clear();
            Controls.Add(new LiteralControl(ex.Message));
        }  
    }       
}

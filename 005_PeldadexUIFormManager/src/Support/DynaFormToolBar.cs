/*
 * Lets an editor choose the starting form of the DynaFormViewer being edited, from a drop-down
 * filled with the stored forms. CreateChildControls must run before ApplyChanges, because it
 * stores the viewer and fills the list. Both methods swallow every exception. A failed build
 * leaves the pane empty, and a failed apply leaves StartFormID unchanged.
 */
using System;
using Microsoft.SharePoint.WebPartPages;
using Peldadex.UI.FormManager.Util;
using System.Web.UI.WebControls;
using Peldadex.Common.Entities;

namespace Peldadex.UI.FormManager.Support
{
    public class DynaFormToolBar : ToolPart
    {
        private DropDownList oDropDown = new DropDownList();
        private DynaFormViewer oDynaFormViewer = null;

        private string selectStartingForm;
        public string SelectStartingForm
        {
            get { return selectStartingForm; }
            set { selectStartingForm = value; }
        }

        public DynaFormToolBar()
        {
            Title = "Current Forms Selection";
        }

        protected override void CreateChildControls()
        {
            try
            {
                // The cast throws if the selected part is not a DynaFormViewer; the empty catch
                // then leaves the pane without a drop-down.
                oDynaFormViewer = (DynaFormViewer)ParentToolPane.SelectedWebPart;

                oDropDown.ID = "ddlDynaStartForm";
                oDropDown.DataTextField = "Text";
                oDropDown.DataValueField = "Value";
                oDropDown.DataSource = DBHelper.GetDynaFormsList();
                oDropDown.DataBind();                
                // Shows the form that is set, so applying without a new pick keeps it.
                ListItem current = oDropDown.Items.FindByValue(oDynaFormViewer.StartFormID);
                if (current != null) current.Selected = true;
                oDropDown.EnableViewState = true;

                Panel pnl = new Panel();
                pnl.Controls.Add(oDropDown);
                this.Controls.Add(pnl);
            }
            catch { }
        }

        public override void ApplyChanges()
        {
            try
            {
                // The placeholder's value "0" is written only when it is picked.
                if (oDropDown.SelectedItem != null)
                {
                    oDynaFormViewer.StartFormID = oDropDown.SelectedValue;
                }
            }
            catch (Exception ex)
            { }
        }
    }
}

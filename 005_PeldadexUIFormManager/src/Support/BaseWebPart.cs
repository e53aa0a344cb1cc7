/*
 * Abstract SharePoint web part base that supplies factory helpers for building child controls.
 * Each helper sets the control's ID and enables view state. When addGuidID is true, it appends
 * GetNewId to the given ID so repeated calls produce distinct IDs. GetHiddenField is an instance
 * method here, while the others are static.
 */
using System;
using System.Web.UI.WebControls;
using Microsoft.SharePoint.WebPartPages;

namespace Peldadex.UI.FormManager.Support
{
    public abstract class BaseWebPart : WebPart
    {
        /// <summary>
        /// GUID text with the dashes removed: 32 hex digits.
        /// </summary>
        internal static string GetNewId()
        {
            return Guid.NewGuid().ToString().Replace("-", "");
        }

        internal static TextBox GetTextBox(string id, string text, int widthPer, int widthPix, bool addGuidID)
        {
            TextBox textbox = new TextBox();

            if (addGuidID)
                textbox.ID = id + GetNewId();
            else
                textbox.ID = id;

            textbox.Text = text;
            // A positive percentage wins over pixels; with both zero or less the width stays
            // unset. For example, 50 and 200 give 50%.
            if (widthPer > 0)
                textbox.Width = Unit.Percentage(widthPer);
            else if (widthPix > 0)
                textbox.Width = Unit.Pixel(widthPix);
            textbox.EnableViewState = true;

            return textbox;
        }

        internal static Button GetButton(string id, string text, bool isSubmit, bool addGuidID)
        {
            Button cmd = new Button();

            if (addGuidID)
                cmd.ID = id + GetNewId();
            else
                cmd.ID = id;

            cmd.Text = text;
            cmd.EnableViewState = true;
            cmd.UseSubmitBehavior = isSubmit;
            return cmd;
        }

        internal static DropDownList GetDropDown(string id, string text, string value, object data, bool addGuidID)
        {
            DropDownList ddl = new DropDownList();
            if (addGuidID)
                ddl.ID = id + GetNewId();
            else
                ddl.ID = id;

            ddl.DataTextField = text;
            ddl.DataValueField = value;
            ddl.DataSource = data;
            
            // Binds immediately, so data must already hold the items; text and value name the
            // fields that are shown and posted.
            ddl.DataBind();
            ddl.EnableViewState = true;
            return ddl;
        }

        internal HiddenField GetHiddenField(string id, string value, bool addGuidID)
        {
            HiddenField hdnField = new HiddenField();
            if (addGuidID)
                hdnField.ID = id + GetNewId();
            else
                hdnField.ID = id;

            hdnField.Value = value;
            hdnField.EnableViewState = true;
            return hdnField;
        }
    }
}

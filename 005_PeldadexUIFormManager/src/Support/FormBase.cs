/*
 * Gives classes that are not web parts the same control factory helpers as BaseWebPart, all static
 * here, including GetHiddenField. IDs get a dashless GUID suffix when addGuidID is true, and every
 * control is returned with view state enabled.
 */
using System;
using System.Web.UI.WebControls;
using Microsoft.SharePoint.WebPartPages;

namespace Peldadex.UI.FormManager.Support
{
    public abstract class FormBase 
    {
        internal static string GetNewId()
        {
            return Guid.NewGuid().ToString().Replace("-", "");
        }

        /// <summary>
        /// widthPer is a percentage and takes precedence; widthPix applies only when widthPer is
        /// zero or less, and neither is set when both are.
        /// </summary>
        internal static TextBox GetTextBox(string id, string text, int widthPer, int widthPix, bool addGuidID)
        {
            TextBox textbox = new TextBox();
            if (addGuidID)
                textbox.ID = id + GetNewId();
            else
                textbox.ID = id;

            textbox.Text = text;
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
            // True renders a normal submit input; false renders a button that posts back through
            // client script.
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

            // Items are created here from data, using the named text and value fields, before the
            // control is returned.
            ddl.DataBind();
            ddl.EnableViewState = true;
            return ddl;
        }

        internal static HiddenField GetHiddenField(String id, String value, Boolean addGuidID)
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

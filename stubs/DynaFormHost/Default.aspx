<%@ Page Language="C#" %>
<%@ Import Namespace="Peldadex.UI.FormManager" %>
<%@ Import Namespace="Microsoft.SharePoint.WebPartPages" %>
<script runat="server">
    // Example host page: does SharePoint's part for the dynamic-form web parts. It places them as
    // controls, hands the viewer's tool parts a tool pane whose selected web part is the viewer, and
    // applies them with OK. The viewer's shared property StartFormID is kept in application state.
    DynaFormViewer viewer;
    ToolPart[] toolParts;

    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);
        creatorZone.Controls.Add(new FormCreator { ID = "formCreator" });
        viewer = new DynaFormViewer { ID = "formViewer" };
        if (Application["StartFormID"] != null)
            viewer.StartFormID = (string)Application["StartFormID"];
        viewerZone.Controls.Add(viewer);

        ToolPane pane = new ToolPane { SelectedWebPart = viewer };
        toolParts = viewer.GetToolParts();
        for (int i = 0; i < toolParts.Length; i++)
        {
            toolParts[i].ID = "toolPart" + i;
            toolParts[i].ParentToolPane = pane;
            toolPaneZone.Controls.Add(toolParts[i]);
        }
    }

    void ApplyToolParts(object sender, EventArgs e)
    {
        foreach (ToolPart part in toolParts)
            part.ApplyChanges();
        Application["StartFormID"] = viewer.StartFormID;
        Response.Redirect(Request.Url.AbsolutePath);
    }
</script>
<!DOCTYPE html>
<html>
<head><title>Dynamic forms</title></head>
<body>
<form id="mainForm" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePartialRendering="true" />
    <h2>Form viewer</h2>
    <asp:PlaceHolder ID="viewerZone" runat="server" />
    <h2>Tool pane</h2>
    <asp:PlaceHolder ID="toolPaneZone" runat="server" />
    <asp:Button ID="btnApply" runat="server" Text="OK" OnClick="ApplyToolParts" />
    <h2>Form designer</h2>
    <asp:PlaceHolder ID="creatorZone" runat="server" />
</form>
</body>
</html>

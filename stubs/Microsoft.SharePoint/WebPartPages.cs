// Stand-in for SharePoint (Microsoft.SharePoint.WebPartPages), which can't be had here: only the
// members that the dynamic-form web parts (part 005) use. A host page does SharePoint's part: it sets
// ToolPane.SelectedWebPart and calls ApplyChanges on the tool parts, as the tool pane's OK does.
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Microsoft.SharePoint.WebPartPages
{
    public class WebPart : System.Web.UI.WebControls.WebParts.WebPart
    {
        // Mono's WebPart throws NotImplementedException here.
        public override ContentDirection Direction
        {
            get { return ContentDirection.NotSet; }
            set { }
        }

        public virtual ToolPart[] GetToolParts()
        {
            return new ToolPart[] { new WebPartToolPart(), new CustomPropertyToolPart() };
        }
    }

    public abstract class ToolPart : Panel
    {
        public string Title { get; set; }

        public ToolPane ParentToolPane { get; set; }

        public virtual void ApplyChanges()
        {
        }

        // The tool pane builds its parts' controls before the posted values are read.
        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);
            EnsureChildControls();
        }
    }

    public class ToolPane
    {
        public WebPart SelectedWebPart { get; set; }
    }

    public sealed class WebPartToolPart : ToolPart
    {
    }

    public class CustomPropertyToolPart : ToolPart
    {
    }
}

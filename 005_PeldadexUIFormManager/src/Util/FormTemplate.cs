/*
 * Template that puts a single literal holding an empty div into whatever container it is
 * instantiated in.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Peldadex.UI.FormManager.Util
{
    public class FormTemplate : ITemplate  
    {  
        public void InstantiateIn(Control container)  
        {  
            Literal l = new Literal  
            {  
                Text = "<div></div>"  
            };  
            container.Controls.Add(l);
        } 
    }
}

/*
 * Contract for turning a BaseDynaForm into one control to add to a page.
 */
using System.Web.UI;
using Peldadex.Common.Entities;

namespace Peldadex.Common.Template
{
    interface IDynaFormTemplate
    {
        Control LoadFormTemplate(BaseDynaForm form);
    }
}

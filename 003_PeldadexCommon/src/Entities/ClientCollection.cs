/*
 * Named List of Client, adding no members of its own.
 */
using System.Collections.Generic;
using System.Web;

namespace Peldadex.Common.Entities
{
    public class ClientCollection:List<Client>
    {
    }
}

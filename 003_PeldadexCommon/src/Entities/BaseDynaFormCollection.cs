/*
 * Named List of BaseDynaForm, with no members of its own.
 */
using System.Collections.Generic;

namespace Peldadex.Common.Entities
{
    public class BaseDynaFormCollection : List<BaseDynaForm>
    { }
}

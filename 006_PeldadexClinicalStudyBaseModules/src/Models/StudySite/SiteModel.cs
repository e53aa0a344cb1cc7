/*
 * A Site under the models namespace, with no members of its own.
 */
using Peldadex.ClinicalStudy.Base.Data.DBModel;

namespace Peldadex.ClinicalStudy.Base.Modules.Models.StudySite
{
    public class SiteModel : Site
    {
    }
}

/*
 * Exposes the SubjectAltNumber entity as a user model, adding no members.
 */
namespace Peldadex.ClinicalStudy.Base.Modules.Models.User
{
    public class SubjectAltNumberModel : Peldadex.ClinicalStudy.Base.Data.DBModel.SubjectAltNumber
    {
    }
}

/*
 * Declares an empty class with no members, state or behaviour.
 */
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    public class uspSubjectInsert_Result
    {
    }
}

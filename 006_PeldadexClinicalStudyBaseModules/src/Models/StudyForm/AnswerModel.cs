/*
 * An Answer under the models namespace, with no members of its own.
 */
using Peldadex.ClinicalStudy.Base.Data.DBModel;

namespace Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm
{
    public class AnswerModel : Answer
    {
    }
}

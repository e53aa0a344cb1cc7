/*
 * Exposes the VisitStepVisitSequence entity unchanged as a module model type.
 */
using Peldadex.ClinicalStudy.Base.Data.DBModel;
namespace Peldadex.ClinicalStudy.Base.Modules.Models.StudyVisit
{
    public class VisitStepVisitSequenceModel : VisitStepVisitSequence
    {
    }
}

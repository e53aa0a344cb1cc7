/*
 * Subclasses the VisitStep entity without adding any members, so it behaves exactly as its base.
 */
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration;
using Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions;

namespace Peldadex.ClinicalStudy.Base.Modules.Models.StudyVisit
{
    public class VisitStepModel : VisitStep
    {
    }
}

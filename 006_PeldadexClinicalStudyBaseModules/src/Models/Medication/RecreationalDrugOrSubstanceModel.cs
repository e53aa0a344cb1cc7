/*
 * View model that inherits every member of RecreationalDrugOrSubstance and adds none.
 */
using Peldadex.ClinicalStudy.Base.Data.DBModel;

namespace Peldadex.ClinicalStudy.Base.Modules.Models.Medication
{
    public class RecreationalDrugOrSubstanceModel : RecreationalDrugOrSubstance
    {
    }
}

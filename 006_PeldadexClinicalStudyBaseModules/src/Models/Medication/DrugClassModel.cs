/*
 * Inherits DrugClass and adds nothing, so it has exactly the entity's members.
 */
using Peldadex.ClinicalStudy.Base.Data.DBModel;

namespace Peldadex.ClinicalStudy.Base.Modules.Models.Medication
{
    public class DrugClassModel : DrugClass
    {
    }
}

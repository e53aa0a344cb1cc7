using Peldadex.ClinicalStudy.Base.Data.DBModel;
 
namespace Peldadex.ClinicalStudy.Base.Modules.Models.Medication
{
  /// <summary>
  /// A drug used for a study
  /// </summary>
  public class DrugModel
    : Drug
  {
  }

   
}

/*
 * Extends the Visit entity for form binding, overriding Name and ArmId only to add validation and
 * display attributes, while the values themselves are stored in the base Visit.
 */
using System.ComponentModel.DataAnnotations;
using Peldadex.ClinicalStudy.Base.Data.DBModel;

namespace Peldadex.ClinicalStudy.Base.Modules.Models.StudyVisit
{
    public class VisitModel : Visit
    {
        [Display(Name = "Name"), Required]
        public override string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        [Required]
        public override int ArmId
        {
            get { return base.ArmId; }
            set { base.ArmId = value; }
        }
    }
}

/*
 * Extends the SubjectDrug data record with two settable properties, a psychotropic flag and a
 * name.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Peldadex.ClinicalStudy.Base.Modules.Models.Medication
{
    public class SubjectDrugModel : Data.DBModel.SubjectDrug
    {

        public bool IsPsychotropic { get; set; }
        public String Name { get; set; }
    }
}

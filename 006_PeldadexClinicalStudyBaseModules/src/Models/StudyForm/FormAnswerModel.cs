using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using Peldadex.ClinicalStudy.Base.Modules.Common.StudyValidation;

namespace Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm
{
    /// <summary>
    /// Model type that adds nothing to the FormAnswer record it derives from.
    /// </summary>
    public class FormAnswerModel : Data.DBModel.FormAnswer
    {
       
    }
}

/*
 * Exposes the FormAnswer entity as a model type, adding no members.
 */
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm
{
    public class FormAnswerModel : Data.DBModel.FormAnswer
    {
       
    }
}

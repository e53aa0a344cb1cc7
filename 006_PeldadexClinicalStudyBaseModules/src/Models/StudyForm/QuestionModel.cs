/*
 * Extends the Question entity for MVC binding, overriding its properties only to attach
 * attributes: QuestionText and QuestionTypeId are Required, and AllowHtml lets markup in
 * QuestionText, Directions and Header pass request validation.
 */
using System.Web.Mvc;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using System.ComponentModel.DataAnnotations;

namespace Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm
{
    public class QuestionModel : Question
    {
        /// <summary>
        /// HasChildren is stored only in this model, not in the base entity.
        /// </summary>
        private bool hasChildren;

        public bool HasChildren
        {
            get { return hasChildren; }
            set { hasChildren = value; }
        }
        
        [Required]
        [AllowHtml]    
        public override string QuestionText {
            get { return base.QuestionText; }
            set { base.QuestionText = value; }
        }       
       
        /// <summary>
        /// A non-nullable int is never null, so Required is met by any value, 0 included.
        /// </summary>
        [Required]
        public override int QuestionTypeId
        {
            get { return base.QuestionTypeId; }
            set { base.QuestionTypeId = value; }
        }
       
        [AllowHtml]
        public override string Directions
        {
            get { return base.Directions; }
            set { base.Directions = value; }
        }       
       
        [AllowHtml]
        public override string Header
        {
            get { return base.Header; }
            set { base.Header = value; }
        }
    }
}

/*
 * Builds dropdown lists of SelectListItem from the unit of work's form-related tables, using the
 * entity id as a string for Value. Each property runs its query again on every get, and nothing is
 * cached. The active and deleted form lists keep only study-type forms with a matching status. The
 * all-forms list applies no type or status filter. FormQuestionsLookup puts a placeholder entry
 * before the questions of one form.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web.Mvc;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration;
using FormType = Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration.StudyFormType;

namespace Peldadex.ClinicalStudy.Base.Modules.Lookups
{
    public class FormsLookup : LookupBase
    {
        #region Forms Lookups

        public static ICollection<SelectListItem> FieldDataTypeLookup
        {
            get
            {
                // ToList() loads the rows before Select, so string.Format and ToString run in
                // memory and not inside the query provider. For example, Name "Int", Description
                // "whole number" and id 3 give Text "Int [whole number]" and Value "3".
                return UnitOfWork.FieldDataTypes.ToList().Select(lookup => new SelectListItem
                {
                    Text = string.Format("{0} [{1}]", lookup.Name, lookup.Description),
                    Value = lookup.FieldDataTypeId.ToString()
                }).ToList();
            }
        }
        public static ICollection<SelectListItem> FormsListActiveLookup
        {
            get
            {
                // Status and FormType are stored as ints, so the enum values are cast for the
                // comparison.
                var forms = UnitOfWork.Forms.Where(form => form.FormType == (int)FormType.Study && form.Status == (int)Status.Enabled).OrderBy(form => form.Name);
                return forms.ToList().Select(form => new SelectListItem
                {
                    Text = form.Name,
                    Value = form.FormId.ToString()
                }).ToList();
            }
        }
        public static ICollection<SelectListItem> FormsListAllLookup
        {
            get
            {
                // Lists every form, including lab forms and deleted ones, sorted by name.
                var forms = UnitOfWork.Forms.OrderBy(form => form.Name);
                return forms.ToList().Select(form => new SelectListItem
                {
                    Text = form.Name,
                    Value = form.FormId.ToString()
                }).ToList();
            }
        }
        public static ICollection<SelectListItem> FormsListDeletedLookup
        {
            get
            {
                var forms = UnitOfWork.Forms.Where(form => form.FormType == (int)FormType.Study && form.Status == (int)Status.Deleted).OrderBy(form => form.Name);
                return forms.ToList().Select(form => new SelectListItem
                {
                    Text = form.Name,
                    Value = form.FormId.ToString()
                }).ToList();
            }
        }
        public static ICollection<SelectListItem> QuestionTypeLookup
        {
            get
            {
                var questionTypes = UnitOfWork.QuestionTypes.OrderBy(questionType => questionType.Name);

                return questionTypes.ToList().Select(questionType => new SelectListItem
                {
                    Text = questionType.Name,
                    Value = questionType.QuestionTypeId.ToString()
                }).ToList();
            }
        }

        #endregion

        #region Questions Lookups
        /// <summary>
        ///   Question lookup for the form
        /// </summary>
        public static ICollection<SelectListItem> FormQuestionsLookup(int formId)
        {
            // The query is deferred until the foreach below enumerates it. Questions come out
            // sorted by their text.
            var questions = UnitOfWork.Questions.Where(question => question.FormId == formId).OrderBy(question => question.QuestionText);
            var list = new Collection<SelectListItem>
            {
                new SelectListItem
                {
                    // The placeholder always comes first, ahead of the sorted questions, and posts
                    // back "0". A form with no questions gives a list holding only this entry.
                    Text = "-- Select --",
                    Value = "0"
                }
            };
            foreach (Question question in questions) list.Add(new SelectListItem { Text = question.QuestionText, Value = question.QuestionId.ToString() });

            return list;
        }

        #endregion
    }
}

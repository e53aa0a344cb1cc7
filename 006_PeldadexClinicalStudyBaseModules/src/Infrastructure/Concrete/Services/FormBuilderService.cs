using System;
using System.Collections.Generic;
using System.Web;
using Peldadex.ClinicalStudy.Base.Data.EF;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using System.Linq;
using Peldadex.ClinicalStudy.Base.Data;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Modules.Common;
using Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm;
using FormType = Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration.StudyFormType;
using System.Collections.ObjectModel;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services
{
    public class FormBuilderService : IFormBuilder
    {
        #region properties
        readonly IUnitOfWork _unitOfWork;
        public virtual IUnitOfWork UnitOfWork
        {
            get { return _unitOfWork; }
        }
        #endregion

        #region Ctor
        /// <summary>
        /// Form builder constructor.
        /// </summary>
        public FormBuilderService()
        {
            // Each instance creates and keeps its own SqlUnitOfWork, so all calls on one instance
            // share a single context and its LazyLoadingOn setting.
            _unitOfWork = new SqlUnitOfWork();
        }
        #endregion

        #region IFormBuilder Implementation

        #region Management
        /// <summary>
        /// Create new form.
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        public virtual StudyFormModel CreateNewForm(StudyFormModel form)
        {
            // The model is turned into an entity, and after Commit it is mapped back, so the
            // returned model carries the key the database generated.
            var f = form.ToForm();
            UnitOfWork.Forms.AddObject(f);
            UnitOfWork.Commit();
            form = f.ToFormModel();
            return form;
        }

        /// <summary>
        /// Add question for existing form.
        /// </summary>
        /// <param name="question"></param>
        /// <returns></returns>
        public virtual QuestionModel AddQuestion(QuestionModel question)
        {
            // The returned model is built from the committed entity, so it includes the new
            // QuestionId.
            var q = question.ToQuestion();
            UnitOfWork.Questions.AddObject(q);
            UnitOfWork.Commit();
            question = q.ToQuestionModel();
            return question;
        }

        /// <summary>
        /// Add answer for existing question.
        /// </summary>
        /// <param name="answer"></param>
        /// <returns></returns>
        public virtual AnswerModel AddAnswer(AnswerModel answer)
        {
            // The returned model is built from the committed entity, so it includes the new
            // AnswerId.
            var a = answer.ToAnswer();
            UnitOfWork.Answers.AddObject(a);
            UnitOfWork.Commit();
            answer = a.ToAnswerModel();
            return answer;
        }

        /// <summary>
        /// Edit existing form.
        /// </summary>
        /// <param name="form"></param>
        public virtual void UpdateForm(StudyFormModel form)
        {
            // SingleOrDefault throws if two forms share the id; when none matches, f is null and
            // what happens next depends on CopyFromModel.
            var f = UnitOfWork.Forms.Where(frm => frm.FormId == form.FormId).SingleOrDefault();
            // Model values are copied onto the tracked entity so that Commit saves them as an
            // update rather than inserting a new row.
            Util.CopyFromModel(form, ref f);
            UnitOfWork.Commit();
        }

        /// <summary>
        /// Update existing question.
        /// </summary>
        /// <param name="question"></param>
        public virtual void EditQuestion(QuestionModel question)
        {
            var q = UnitOfWork.Questions.Where(q1 => q1.QuestionId == question.QuestionId).SingleOrDefault();
            Util.CopyFromModel(question, ref q);
            UnitOfWork.Commit();
        }

        /// <summary>
        /// Update existing answer.
        /// </summary>
        /// <param name="answer"></param>
        public virtual void EditAnswer(AnswerModel answer)
        {
            var a = UnitOfWork.Answers.Where(a1 => a1.AnswerId == answer.AnswerId).SingleOrDefault();
            Util.CopyFromModel(answer, ref a);
            UnitOfWork.Commit();
        }

        /// <summary>
        /// Delete existing form.
        /// </summary>
        /// <param name="formId"></param>
        public virtual void DeleteForm(int formId)
        {
            var form = UnitOfWork.Forms.Where(form1 => form1.FormId == formId).SingleOrDefault();
            if (form != null)
            {
                //Delete question in form.
                var questionIds = form.Questions.Select(q => q.QuestionId).ToList();
                foreach (var questionId in questionIds)
                {
                    // Questions are removed before the form so that no question row is left
                    // pointing at a deleted form; each removal commits on its own, so a failure
                    // partway leaves the earlier deletions saved.
                    DeleteQuestion(questionId);
                }
                UnitOfWork.Forms.DeleteObject(form);
            }
            UnitOfWork.Commit();
        }

        /// <summary>
        /// Delete existing question.
        /// </summary>
        /// <param name="questionId"></param>
        public virtual void DeleteQuestion(int questionId)
        {
            var question = UnitOfWork.Questions.Where(q => q.QuestionId == questionId).SingleOrDefault();
            if (question != null)
            {
                //Delete Answers of Question.
                var ansIds = question.Answers.Select(an => an.AnswerId).ToList();
                foreach (var answerId in ansIds)
                {
                    // Answers go before their question, which keeps the delete order answer,
                    // question, form all the way down.
                    DeleteAnswer(answerId);
                }
                UnitOfWork.Questions.DeleteObject(question);
            }
            UnitOfWork.Commit();
        }

        /// <summary>
        /// Delete existing Answer.
        /// </summary>
        /// <param name="answerId"></param>
        public virtual void DeleteAnswer(int answerId)
        {
            var answer = UnitOfWork.Answers.Where(a => a.AnswerId == answerId).SingleOrDefault();
            if (answer != null) UnitOfWork.Answers.DeleteObject(answer);
            UnitOfWork.Commit();
        }

        #endregion

        #region UI

        /// <summary>
        /// Sets the layout the form is shown in.
        /// </summary>
        public virtual void ViewForm(StudyFormModel form, Common.Enumeration.FormLayoutType layout)
        {
            form.LayoutType = (int)layout;
        }

        /// <summary>
        /// Return all forms i.e. Draft, Published and Archived
        /// from database.
        /// </summary>
        /// <param name="showAll">Get all forms or only those forms which are in publish state</param>
        /// <param name="fullGraph">Shows all object graph or shallow</param>
        /// <returns></returns>
        public virtual ICollection<StudyFormModel> GetAllForms(bool showAll = false, bool fullGraph = false)
        {
            // Lazy loading is off only while a full graph is requested, so Include("Questions")
            // supplies the questions eagerly; it is switched back on before returning because the
            // unit of work is shared by every method of this service.
            UnitOfWork.LazyLoadingOn = !fullGraph;
            var result = (fullGraph) ?
                (showAll ? UnitOfWork.Forms.Include("Questions").OrderBy(f => f.SortOrder) : UnitOfWork.Forms.Where(forms => forms.Status == (int)Common.Enumeration.Status.Enabled).Include("Questions").OrderBy(f => f.SortOrder))
                :
                    (showAll ? UnitOfWork.Forms.OrderBy(f => f.SortOrder) : UnitOfWork.Forms.Where(forms => forms.Status == (int)Common.Enumeration.Status.Enabled).OrderBy(f => f.SortOrder));
            var formList = result.ToList();
            var model = formList.Select(form => form.ToFormModel()).ToList();
            UnitOfWork.LazyLoadingOn = true;
            return model;
        }

        /// <summary>
        /// Return all forms i.e. Draft, Published and Archived
        /// from database.
        /// </summary>
        /// <param name="formType">Form Type: Investigator(1), Patient(2), Site(3)</param>
        /// <param name="showAll">Get all forms or only those forms which are in publish state</param>
        /// <param name="fullGraph">Shows all object graph or shallow</param>
        /// <returns></returns>
        public virtual ICollection<StudyFormModel> GetAllForms(FormType formType, bool showAll = false, bool fullGraph = false)
        {
            // Filters by the form type's integer value and, unless showAll is set, only by the
            // Enabled status, which is the published state according to the parameter comment.
            UnitOfWork.LazyLoadingOn = !fullGraph;
            var result = (fullGraph) ? 
                (showAll ? UnitOfWork.Forms.Where(forms => forms.FormType == (int)formType).Include("Questions").OrderBy(f => f.SortOrder) : UnitOfWork.Forms.Where(forms => forms.Status == (int)Common.Enumeration.Status.Enabled && forms.FormType == (int)formType).Include("Questions").OrderBy(f => f.SortOrder))
                :
                    (showAll ? UnitOfWork.Forms.Where(forms => forms.FormType == (int)formType).OrderBy(f => f.SortOrder) : UnitOfWork.Forms.Where(forms => forms.Status == (int)Common.Enumeration.Status.Enabled && forms.FormType == (int)formType).OrderBy(f => f.SortOrder));
            var formList = result.ToList();
            var model = formList.Select(form => form.ToFormModel()).ToList();
            UnitOfWork.LazyLoadingOn = true;
            return model;
        }

        /// <summary>
        /// Gets form details with all questions for given form
        /// </summary>
        /// <param name="formId">Form identifier</param>
        /// <param name="fullGraph">Shows all object graph or shallow</param>
        /// <returns></returns>
        public virtual StudyFormModel GetForm(int formId, bool fullGraph = false)
        {
            UnitOfWork.LazyLoadingOn = !fullGraph;
            var result = (fullGraph) ? UnitOfWork.Forms.Where(form => form.FormId == formId).Include("Questions").FirstOrDefault() : UnitOfWork.Forms.Where(form => form.FormId == formId).FirstOrDefault();
            UnitOfWork.LazyLoadingOn = true;
            // When no form matches, this returns an empty model.
            if (result == null) return new StudyFormModel();
            return result.ToFormModel();
        }

        /// <summary>
        /// Gets list of question for given form.
        /// </summary>
        /// <param name="formId">Form identifier</param>
        /// <param name="fullGraph">Shows all object graph or shallow</param>
        /// <param name="showChildren">Shows all questions or root questions</param>
        /// <returns></returns>
        public virtual ICollection<QuestionModel> GetFormQuestions(int formId, bool fullGraph = false, bool showChildren = true)
        {
            UnitOfWork.LazyLoadingOn = !fullGraph;
            var collection = new Collection<QuestionModel>();
            // FieldDataType is always included; Answers is included only for a full graph.
            var result = (fullGraph) ? UnitOfWork.Questions.Where(q => q.FormId == formId).Include("FieldDataType").Include("Answers").OrderBy(q => q.SortOrder)
                             :
                             UnitOfWork.Questions.Where(q => q.FormId == formId).Include("FieldDataType").OrderBy(q => q.SortOrder);
            // A root question is one whose ParentQuestionId is either null or 0; both values must
            // be treated as "no parent" here and in any other root filter.
            var questions = (showChildren) ? result : result.Where(q => q.ParentQuestionId == null || q.ParentQuestionId == 0);
            var questionList = questions.ToList();
            foreach (var question in questionList)
            {
                var q = question.ToQuestionModel();
                // HasChildren is found with one extra count query per question, so a form with 20
                // root questions costs 21 database round trips.
                if (UnitOfWork.Questions != null) q.HasChildren = UnitOfWork.Questions.Where(ques => ques.ParentQuestionId != null && ques.ParentQuestionId == question.QuestionId).Count() > 0;
                collection.Add(q);
            }
            UnitOfWork.LazyLoadingOn = true;
            return collection;
        }

        /// <summary>
        /// Gets all child questions for given questionId
        /// </summary>
        /// <param name="parentQuestionId">Parent question identifier</param>
        /// <returns></returns>
        public virtual ICollection<QuestionModel> GetChildQuestions(int parentQuestionId)
        {
            var questions =
                UnitOfWork.Questions.Where(q => q.ParentQuestionId == parentQuestionId).Include("FieldDataType").Include("Answers").OrderBy(q => q.SortOrder);
            var questionModel = questions.ToList().ToQuestionModelList();
            // This method never turns lazy loading off, so this line only restores the default for
            // callers that left it off.
            UnitOfWork.LazyLoadingOn = true;
            return questionModel;
        }

        /// <summary>
        /// Gets question details for given question.
        /// </summary>
        /// <param name="questionId">Question identifier</param>
        /// <param name="fullGraph">Shows all object graph or shallow</param>
        /// <returns></returns>
        public virtual QuestionModel GetQuestion(int questionId, bool fullGraph = true)
        {
            UnitOfWork.LazyLoadingOn = !fullGraph;
            var result = (fullGraph) ? UnitOfWork.Questions.Where(q => q.QuestionId == questionId).Include("Answers").OrderBy(q => q.SortOrder) : UnitOfWork.Questions.Where(q => q.QuestionId == questionId).OrderBy(q => q.SortOrder);
            // FirstOrDefault returns null for an unknown id, and that null is passed straight to
            // ToQuestionModel.
            var question = result.FirstOrDefault();
            var model = question.ToQuestionModel();
            UnitOfWork.LazyLoadingOn = true;
            return model;
        }

        /// <summary>
        /// Gets answer details for given answer.
        /// </summary>
        /// <param name="answerId">Answer identifier</param>
        /// <returns></returns>
        public virtual AnswerModel GetAnswer(int answerId)
        {
            // An unknown id gives null from FirstOrDefault, which is passed straight to
            // ToAnswerModel.
            return UnitOfWork.Answers.Where(a => a.AnswerId == answerId).FirstOrDefault().ToAnswerModel();
        }

        /// <summary>
        /// Gets all answers for given question.
        /// </summary>
        /// <param name="questionId">Question identifier</param>
        /// <returns></returns>
        public virtual ICollection<AnswerModel> GetQuestionAnswers(int questionId)
        {
            // Lazy loading is off while the answers are materialised, so navigation properties
            // that were not loaded stay unloaded in the mapped models.
            UnitOfWork.LazyLoadingOn = false;
            var answers = UnitOfWork.Answers.Where(a => a.QuestionId == questionId).OrderBy(q => q.SortOrder);
            var answerModel = answers.ToList().ToAnswerModelList();
            UnitOfWork.LazyLoadingOn = true;
            return answerModel;
        }
        #endregion
#endregion
    }
}

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services
{
    using System.Collections.Generic;
    using System.Data.Objects;
    using Peldadex.ClinicalStudy.Base.Data.EF;
    using Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm;
    using Peldadex.ClinicalStudy.Base.Modules.Models.StudySite;
    using Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration;

    /// <summary>
    /// Interface for services
    /// </summary>
    public interface IFormBuilder : IStudyServiceBase
    {
        #region GetAnswer
        /// <summary>
        /// Adds the answer.
        /// </summary>
        /// <param name="answer">The answer.</param>
        /// <returns>answer id</returns>
        AnswerModel AddAnswer(AnswerModel answer);

        /// <summary>
        /// Deletes the answer.
        /// </summary>
        /// <param name="answerId">The answer id.</param>
        void DeleteAnswer(int answerId);

        /// <summary>
        /// Edits the answer.
        /// </summary>
        /// <param name="answer">The answer.</param>
        void EditAnswer(AnswerModel answer);

        /// <summary>
        /// Gets the answer.
        /// </summary>
        /// <param name="answerId">The answer id.</param>
        /// <returns>Answer</returns>
        AnswerModel GetAnswer(int answerId);

        /// <summary>
        /// Gets the question answers.
        /// </summary>
        /// <param name="questionId">The question id.</param>
        /// <returns>Answers</returns>
        ICollection<AnswerModel> GetQuestionAnswers(int questionId);
        #endregion GetAnswer

        #region GetForm
        /// <summary>
        /// Create new Form
        /// </summary>
        /// <param name="form">The form.</param>
        /// <returns>StudyFormModel</returns>
        StudyFormModel CreateNewForm(StudyFormModel form);

        /// <summary>
        /// Deletes the form.
        /// </summary>
        /// <param name="formId">The formId.</param>
        void DeleteForm(int formId);
        
        /// <summary>
        /// Gets all Forms.
        /// </summary>
        /// <param name="showAll">if set to <c>true</c> [show all].</param>
        /// <param name="fullGraph">if set to <c>true</c> [include questions and answers].</param>
        /// <returns>Forms</returns>
        ICollection<StudyFormModel> GetAllForms(bool showAll = false, bool fullGraph = false);
        
        /// <summary>
        /// Gets all Forms.
        /// </summary>
        /// <param name="formType">Type of the form.</param>
        /// <param name="showAll">if set to <c>true</c> [show all].</param>
        /// <param name="fullGraph">if set to <c>true</c> [include questions and answers].</param>
        /// <returns>Forms</returns>
        ICollection<StudyFormModel> GetAllForms(StudyFormType formType, bool showAll = false, bool fullGraph = false);

        /// <summary>
        /// Gets the Form.
        /// </summary>
        /// <param name="formId">The form id.</param>
        /// <param name="fullGraph">if set to <c>true</c> [include questions and answers].</param>
        /// <returns>Form</returns>
        StudyFormModel GetForm(int formId, bool fullGraph = false);

        /// <summary>
        /// Updates the form.
        /// </summary>
        /// <param name="form">The form.</param>
        void UpdateForm(StudyFormModel form);

        /// <summary>
        /// Views the form.
        /// </summary>
        /// <param name="form">The form.</param>
        /// <param name="layout">The layout.</param>
        void ViewForm(StudyFormModel form, FormLayoutType layout);

        #endregion GetForm

        #region GetQuestion
        /// <summary>
        /// Add Question
        /// </summary>
        /// <param name="question">The question.</param>
        /// <returns>QuestionModel</returns>
        QuestionModel AddQuestion(QuestionModel question);

        /// <summary>
        /// Deletes the question.
        /// </summary>
        /// <param name="questionId">The question id.</param>
        void DeleteQuestion(int questionId);

        /// <summary>
        /// Edits the question.
        /// </summary>
        /// <param name="question">The question.</param>
        void EditQuestion(QuestionModel question);

        /// <summary>
        /// Gets the child questions.
        /// </summary>
        /// <param name="parentQuestionId">The parent question id.</param>
        /// <returns>Questions</returns>
        ICollection<QuestionModel> GetChildQuestions(int parentQuestionId);

        /// <summary>
        /// Gets the form questions.
        /// </summary>
        /// <param name="formId">The form id.</param>
        /// <param name="fullGraph">if set to <c>true</c> [include answers].</param>
        /// <param name="showChildren">if set to <c>true</c> [include children answer].</param>
        /// <returns>Questions</returns>
        ICollection<QuestionModel> GetFormQuestions(int formId, bool fullGraph = false,bool showChildren=true);

        /// <summary>
        /// Gets the question.
        /// </summary>
        /// <param name="questionId">The question id.</param>
        /// <param name="fullGraph">if set to <c>true</c> [include answers].</param>
        /// <returns>Question</returns>
        QuestionModel GetQuestion(int questionId, bool fullGraph = true);

        #endregion GetQuestion
    }
}

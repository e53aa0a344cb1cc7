/*
 * Extension methods that convert data entities (Answer, Form, Question, FormAnswer,
 * AppointmentForm) to and from their model types. Each single-object method creates an empty
 * target with its parameterless constructor and passes it by ref to the private To helper, which
 * hands the work to ExtentionBase.To. Each list method projects every element through the matching
 * single-object method and collects the results into a new list, so list and single conversions
 * share one path.
 */
using System.Collections.Generic;
using System.Linq;

using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm;
using Peldadex.ClinicalStudy.Base.Modules.Rules.Mapping;

namespace Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions
{
    public static class FormExtention
    {
        public static Answer ToAnswer(this AnswerModel answerModel)
        {
            Answer answer = new Answer();
            // Because the target goes by ref, the returned object is whatever answer refers to
            // after the call, which may not be the instance created above if the helper reassigns
            // it.
            To(answerModel, ref answer);
            return answer;
        }

        public static AnswerModel ToAnswerModel(this Answer answer)
        {
            AnswerModel answerModel = new AnswerModel();
            To(answer, ref answerModel);
            return answerModel;
        }

        /// <summary>
        /// A null collection makes Select throw ArgumentNullException; an empty one gives an empty
        /// list. Elements keep their enumeration order.
        /// </summary>
        public static ICollection<AnswerModel> ToAnswerModelList(this ICollection<Answer> answers)
        {
            return answers.Select(a => a.ToAnswerModel()).ToList();
        }

        public static Form ToForm(this StudyFormModel formModel)
        {
            Form form = new Form();
            To(formModel, ref form);
            return form;
        }

        /// <summary>
        /// ToList runs every conversion now, so a failing element throws here rather than later
        /// when the result is enumerated.
        /// </summary>
        public static ICollection<Form> ToFormList(this ICollection<StudyFormModel> forms)
        {
            return forms.Select(f => f.ToForm()).ToList();
        }

        public static StudyFormModel ToFormModel(this Form form)
        {
            StudyFormModel formModel = new StudyFormModel();
            To(form, ref formModel);
            return formModel;
        }

        public static ICollection<StudyFormModel> ToFormModelList(this ICollection<Form> forms)
        {
            return forms.Select(f => f.ToFormModel()).ToList();
        }

        public static Question ToQuestion(this QuestionModel questionModel)
        {
            Question question = new Question();
            To(questionModel, ref question);
            return question;
        }

        public static QuestionModel ToQuestionModel(this Question question)
        {
            QuestionModel questionModel = new QuestionModel();
            To(question, ref questionModel);
            return questionModel;
        }

        public static ICollection<QuestionModel> ToQuestionModelList(this ICollection<Question> questions)
        {
            return questions.Select(q => q.ToQuestionModel()).ToList();
        }

        public static FormAnswerModel ToFormAnswerModel(this FormAnswer formAnswer)
        {
            FormAnswerModel formAnswerModel = new FormAnswerModel();
            To(formAnswer, ref formAnswerModel);
            return formAnswerModel;
        }

        public static FormAnswer ToFormAnswer(this FormAnswerModel formAnswerModel)
        {
            FormAnswer formAnswer = new FormAnswer();
            To(formAnswerModel, ref formAnswer);
            return formAnswer;
        }

        public static AppointmentFormModel ToAppointmentFormModel(this AppointmentForm form)
        {
            AppointmentFormModel formModel = new AppointmentFormModel();
            To(form, ref formModel);
            return formModel;
        }

        public static AppointmentForm ToAppointmentForm(this AppointmentFormModel formModel)
        {
            AppointmentForm form = new AppointmentForm();
            To(formModel, ref form);
            return form;
        }

        public static ICollection<AppointmentFormModel> ToAppointmentFormModelList(this ICollection<AppointmentForm> forms)
        {
            return forms.Select(f => f.ToAppointmentFormModel()).ToList();
        }

        public static ICollection<AppointmentForm> ToAppointmentFormList(this ICollection<AppointmentFormModel> forms)
        {
            return forms.Select(f => f.ToAppointmentForm()).ToList();
        }

        /// <summary>
        /// Generic pass-through with TF and T inferred from the arguments, so every conversion
        /// above reaches ExtentionBase.To through this one call.
        /// </summary>
        private static void To<TF, T>(TF from, ref T to)
        {
            ExtentionBase.To<TF,T>(from, ref to);
        }

    }
}

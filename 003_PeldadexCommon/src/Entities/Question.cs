/*
 * Models one question: its text, directions, required flag, how its answers are shown, and an
 * owned list of answers that the templates turn into radio, check box or text controls.
 */
namespace Peldadex.Common.Entities
{
    public class Question
    {
        /// <summary>
        /// Readonly and getter-only, so the list is never replaced or null. Changes go through
        /// AddAnswer, RemoveAnswer or the list itself.
        /// </summary>
        private readonly AnswerCollection _answers = new AnswerCollection();
        private int _id;
        private bool _isRequired;
        private int _order;
        private string _questionDirections;
        private string _questionText;
        private AnswerType _type;

        public string QuestionText
        {
            get { return _questionText; }
            set { _questionText = value; }
        }

        public AnswerType AnswersDisplay
        {
            get { return _type; }
            set { _type = value; }
        }

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public int Order
        {
            get { return _order; }
            set { _order = value; }
        }

        public string Directions
        {
            get { return _questionDirections; }
            set { _questionDirections = value; }
        }

        public bool IsRequired
        {
            get { return _isRequired; }
            set { _isRequired = value; }
        }

        public AnswerCollection Answers
        {
            get { return _answers; }
        }

        public void AddAnswer(Answer answer)
        {
            _answers.Add(answer);
        }

        public void AddAnswers(AnswerCollection answers)
        {
            foreach (Answer answer in answers)
            {
                AddAnswer(answer);
            }
        }

        public void RemoveAnswer(Answer answer)
        {
            // List.Remove matches with Equals, which Answer does not override. Only this exact
            // instance is removed, just its first occurrence, and an answer not in the list is
            // ignored.
            _answers.Remove(answer);
        }

        #region Nested type: AnswerType

        public enum AnswerType
        {
            /// <summary>
            /// Numbering starts at 1, so an unset AnswersDisplay is 0, which the templates' switch
            /// gives no answer controls.
            /// </summary>
            Radio = 1,
            CheckBox,
            FreeText
        }

        #endregion
    }
}

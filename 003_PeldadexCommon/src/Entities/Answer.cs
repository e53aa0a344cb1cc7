/*
 * Holds one selectable answer to a question. The templates show AnswerText as the label, use Value
 * as the item value, and use ID in hidden field names.
 */
using System.Web;

namespace Peldadex.Common.Entities
{
    public class Answer
    {
        //AnswerText, [VALUE], [Order], ID, QuestionId 
        private string _answerText;
        private string _value;
        private int _order;
        private int _id;
        /// <summary>
        /// Nullable, so an answer can exist without a question. The templates use the first
        /// answer's QuestionId as the list control ID.
        /// </summary>
        private int? _questionId; 


        public string AnswerText
        {
            get { return _answerText; }
            set { _answerText = value; }
        }
        public string Value
        {
            get { return _value; }
            set { _value = value; } 
        }
        public int Order
        {
            get { return _order; }
            set { _order = value; }
        }
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }
        public int? QuestionId
        {
            get { return _questionId; }
            set { _questionId = value; }
        }
    }
}

/*
 * Records one score entry tied to a form and a question. The score is kept as a string, and both
 * who entered it and whom it is for are stored as an ID plus a display name.
 */
namespace Peldadex.Common.Entities
{
    public class Score
    {
        private int _id;
        private int _formId;
        private int _questionId;
        private string _score;
        private int _enteredById;
        private string _enteredBy;
        private int _scoreForId;
        private string _scoreForName;

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }
        public int FormId
        {
            get { return _formId; }
            set { _formId = value; }
        }        
        public int QuestionId
        {
            get { return _questionId; }
            set { _questionId = value; }
        }              
        /// <summary>
        /// Kept as text rather than a number, so any numeric use must parse it first.
        /// </summary>
        public string ScoreValue
        {
            get { return _score; }
            set { _score = value; }
        }
        public int EnteredById
        {
            get { return _enteredById; }
            set { _enteredById = value; }
        }
        public string EnteredByName
        {
            get { return _enteredBy; }
            set { _enteredBy = value; }
        }
        public int ScoreForId
        {
            get { return _scoreForId; }
            set { _scoreForId = value; }
        }
        public string ScoreForName
        {
            get { return _scoreForName; }
            set { _scoreForName = value; }
        }
        
    }

}

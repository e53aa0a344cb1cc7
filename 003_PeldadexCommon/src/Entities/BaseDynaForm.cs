/*
 * Models a form as header text plus an ordered list of questions. The templates HTML-encode Title,
 * Description and Directions into the page head, then render Questions in list order.
 */
namespace Peldadex.Common.Entities
{
    public  class BaseDynaForm
    {
        private string _formName;
        private string _title;
        private int _templateId;
        private int _id;
        private string _directions;
        private string _description;
        private bool _showTotal;

        /// <summary>
        /// Created with the object and exposed only through a getter, so Questions is never null.
        /// Callers add through AddQuestion, AddQuestions or the returned list.
        /// </summary>
        private QuestionCollection _questions = new QuestionCollection();

        public string FormName
        {
            get { return _formName; }
            set { _formName = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public int TemplateId
        {
            get { return _templateId; }
            set { _templateId = value; }
        }

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Directions
        {
            get { return _directions; }
            set { _directions = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public bool ShowTotalScore
        {
            get { return _showTotal; }
            set { _showTotal = value; }
        }

        public QuestionCollection Questions
        {
            get { return _questions; }
        }

        public void AddQuestion(Question q)
        {
            _questions.Add(q);
        }

        public void AddQuestions(QuestionCollection questions)
        {
            // Enumerates the argument, so it must not be null. It must also not be this form's own
            // Questions, since adding to a list while enumerating it throws
            // InvalidOperationException.
            foreach (Question q in questions)
            {
                AddQuestion(q);
            }
        }
    }
}

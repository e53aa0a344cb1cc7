/*
 * Holds one answer option of a question and keeps the Question reference and the QuestionId key in
 * step. Setting Question calls FixupQuestion, which moves this answer from the old question's
 * Answers to the new one's and copies the new question's id into QuestionId. Setting QuestionId to
 * an id that differs from the loaded Question's id drops that reference first, so the object and
 * the key never point at different questions.
 */
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    using System;
    using System.Collections.Generic;
    using System.Data.Objects.DataClasses;
    using System.Linq;
    
    public class Answer
    {
        #region Primitive Properties
    
        public virtual int AnswerId
        {
            get;
            set;
        }
    
        /// <summary>
        /// Foreign key to the owning question. A change only takes effect when the value differs,
        /// so writing the same id leaves the loaded Question untouched.
        /// </summary>
        public virtual int QuestionId
        {
            get { return _questionId; }
            set
            {
                if (_questionId != value)
                {
                    // Example: Question has QuestionId 5 and the key is set to 7. The reference is
                    // cleared first, which takes this answer out of question 5's Answers, and only
                    // then is 7 stored.
                    if (Question != null && Question.QuestionId != value)
                    {
                        Question = null;
                    }
                    _questionId = value;
                }
            }
        }
        private int _questionId;
    
        public virtual string OptionText
        {
            get;
            set;
        }
    
        public virtual string Code
        {
            get;
            set;
        }
    
        public virtual Nullable<int> Score
        {
            get;
            set;
        }
    
        public virtual string Header
        {
            get;
            set;
        }
    
        public virtual string Trailer
        {
            get;
            set;
        }
    
        public virtual string Directions
        {
            get;
            set;
        }
    
        public virtual int SortOrder
        {
            get;
            set;
        }
    
        public virtual int Status
        {
            get;
            set;
        }
    
        public virtual System.DateTime CreatedOn
        {
            get;
            set;
        }
    
        public virtual Nullable<System.DateTime> UpdatedOn
        {
            get;
            set;
        }
    
        public virtual string CreatedBy
        {
            get;
            set;
        }
    
        public virtual string UpdatedBy
        {
            get;
            set;
        }

        #endregion

        #region Navigation Properties
    
        public virtual Question Question
        {
            get { return _question; }
            set
            {
                // Only a different object runs the fixup; assigning the same instance again does
                // nothing.
                if (!ReferenceEquals(_question, value))
                {
                    var previousValue = _question;
                    _question = value;
                    FixupQuestion(previousValue);
                }
            }
        }
        private Question _question;

        #endregion

        #region Association Fixup
    
        /// <summary>
        /// Runs after _question already holds the new value, so Question here is the new reference
        /// and previousValue the one being replaced; either may be null.
        /// </summary>
        private void FixupQuestion(Question previousValue)
        {
            // Removes this answer only if the old question still lists it.
            if (previousValue != null && previousValue.Answers.Contains(this))
            {
                previousValue.Answers.Remove(this);
            }
    
            if (Question != null)
            {
                if (!Question.Answers.Contains(this))
                {
                    Question.Answers.Add(this);
                }
                // Copying the id goes through the QuestionId setter; since it now equals
                // Question.QuestionId, the setter keeps the reference instead of clearing it.
                if (QuestionId != Question.QuestionId)
                {
                    QuestionId = Question.QuestionId;
                }
            }
        }

        #endregion
    }
}

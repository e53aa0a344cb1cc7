/*
 * Holds a question type and the collection of its questions, and keeps each question's
 * QuestionType reference in step with membership of that collection. The Questions collection is
 * created on first read and its CollectionChanged event is wired to FixupQuestions. Adding a
 * question to it therefore points that question at this type, and removing the question clears
 * that pointer.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    public class QuestionType
    {
        #region Primitive Properties
    
        public virtual int QuestionTypeId {get; set;}
    
        public virtual string Name {get; set;}
    
        public virtual string Header {get; set;}
    
        public virtual string Trailer {get; set;}
    
        public virtual string Directions {get; set;}
    
        public virtual string Description {get; set;}
    
        public virtual System.DateTime CreatedOn {get; set;}
    
        public virtual Nullable<System.DateTime> UpdatedOn {get; set;}

        #endregion

        #region Navigation Properties
    
        public virtual ICollection<Question> Questions
        {
            get
            {
                // Reading Questions never returns null, because a missing or null-assigned
                // collection is replaced here by a new, wired one.
                if (_questions == null)
                {
                    var newCollection = new FixupCollection<Question>();
                    newCollection.CollectionChanged += FixupQuestions;
                    _questions = newCollection;
                }
                return _questions;
            }
            set
            {
                if (!ReferenceEquals(_questions, value))
                {
                    // Only FixupCollection instances carry the handler. Any other ICollection
                    // assigned here is stored as is, and changes to it do not update the
                    // questions' QuestionType.
                    var previousValue = _questions as FixupCollection<Question>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupQuestions;
                    }
                    _questions = value;
                    var newValue = value as FixupCollection<Question>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupQuestions;
                    }
                }
            }
        }
        private ICollection<Question> _questions;

        #endregion

        #region Association Fixup
    
        private void FixupQuestions(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Question item in e.NewItems)
                {
                    item.QuestionType = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Question item in e.OldItems)
                {
                    // A removed question is cleared only if it still points here, so a question
                    // already moved to another type keeps that link.
                    if (ReferenceEquals(item.QuestionType, this))
                    {
                        item.QuestionType = null;
                    }
                }
            }
        }

        #endregion

    }
}

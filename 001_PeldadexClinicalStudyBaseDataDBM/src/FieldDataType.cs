/*
 * Holds a field data type record and keeps its Questions collection and each Question's
 * FieldDataType reference pointing at each other. The first read of Questions builds a
 * FixupCollection and subscribes FixupQuestions. From then on, adding or removing questions sets
 * or clears the question's back reference.
 */
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    using System.Collections.Generic;
    
    public class FieldDataType
    {
        /// <summary>
        /// Stays null until the Questions getter or setter first runs.
        /// </summary>
        private ICollection<Question> _questions;
    
        public virtual int FieldDataTypeId { get; set; }

        public virtual string Name { get; set; }

        public virtual string Description { get; set; }

        public virtual ICollection<Question> Questions
        {
            get
            {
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
                // Handlers are swapped only when a collection is a FixupCollection, so an assigned
                // collection of any other type gets no back-reference fixup.
                if (!ReferenceEquals(_questions, value))
                {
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

        private void FixupQuestions(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Question item in e.NewItems)
                {
                    item.FieldDataType = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Question item in e.OldItems)
                {
                    // Only a reference that still points here is cleared, so a question already
                    // moved to another FieldDataType keeps its new owner.
                    if (ReferenceEquals(item.FieldDataType, this))
                    {
                        item.FieldDataType = null;
                    }
                }
            }
        }
    }
}

/*
 * Holds an alternate identifier for a Subject, with a description, a comment and creation and
 * update times. It keeps SubjectId, the Subject reference and that Subject's SubjectAltNumbers
 * collection in step. Assigning Subject moves this record between collections and copies the
 * subject's id; assigning a different SubjectId drops a Subject whose id no longer matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    public class SubjectAltNumber
    {
        public virtual int SubjectAltNumberId { get; set; }
        private int _subjectId;
        public virtual int SubjectId
        {
            get { return _subjectId; }
            set
            {
                if (_subjectId != value)
                {
                    // Dropping the mismatched Subject first removes this record from its
                    // SubjectAltNumbers before the new key is stored.
                    if (this.Subject != null && this.Subject.SubjectId != value)
                    {
                        this.Subject = null;
                    }
                    _subjectId = value;
                }
            }
        }
        public virtual string AltId { get; set; }
        public virtual string Description { get; set; }
        public virtual string Comment { get; set; }
        public virtual System.DateTime CreatedOn { get; set; }
        public virtual Nullable<System.DateTime> UpdatedOn { get; set; }
        private Subject _subject;
        public virtual Subject Subject
        {
            get { return _subject; }
            set
            {
                if (!ReferenceEquals(_subject, value))
                {
                    var previousValue = _subject;
                    _subject = value;
                    FixupSubject(previousValue);
                }
            }
        }

        private void FixupSubject(Subject previousValue)
        {
            // Nulling Subject detaches the record but leaves SubjectId at its old value; the id
            // copied back below keeps Subject, because the ids then match.
            if (previousValue != null && previousValue.SubjectAltNumbers.Contains(this))
            {
                previousValue.SubjectAltNumbers.Remove(this);
            }

            if (this.Subject != null)
            {
                if (!this.Subject.SubjectAltNumbers.Contains(this))
                {
                    this.Subject.SubjectAltNumbers.Add(this);
                }

                // Update the foreign key to account for the relationship change.
                if (SubjectId != this.Subject.SubjectId)
                {
                    SubjectId = this.Subject.SubjectId;
                }
            }
        }

    }
}

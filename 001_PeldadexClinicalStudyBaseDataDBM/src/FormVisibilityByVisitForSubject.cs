/*
 * Links one Form to one Visit and stores a day count before the visit and one after it. It keeps
 * the integer keys, the Form and Visit references, and both parents'
 * FormVisibilityByVisitForSubjects collections consistent with each other. Assigning a reference
 * runs a fixup that moves this object from the old parent's collection to the new one and copies
 * the parent's id into the key. Assigning a different key drops a reference whose id no longer
 * matches. The setters and fixups call one another, and matching ids end the chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    public class FormVisibilityByVisitForSubject
    {
        private int _formId;
        public virtual int FormId
        {
            get { return _formId; }
            set
            {
                if (_formId != value)
                {
                    // A Form with another id is dropped before the key is stored, which also
                    // removes this link from that Form's collection; e.g. with Form id 5, setting
                    // FormId to 7 leaves Form null and FormId 7.
                    if (this.Form != null && this.Form.FormId != value)
                    {
                        this.Form = null;
                    }
                    _formId = value;
                }
            }
        }
        private int _visitId;
        public virtual int VisitId
        {
            get { return _visitId; }
            set
            {
                if (_visitId != value)
                {
                    // Same rule as FormId: a Visit whose id differs from the new key is detached
                    // first.
                    if (this.Visit != null && this.Visit.VisitId != value)
                    {
                        this.Visit = null;
                    }
                    _visitId = value;
                }
            }
        }
        public virtual int DaysPriorToVisit { get; set; }
        public virtual int DaysAfterVisit { get; set; }
        private Form _form;
        public virtual Form Form
        {
            get { return _form; }
            set
            {
                // Assigning the same Form instance again returns here, so no collection is touched
                // twice.
                if (!ReferenceEquals(_form, value))
                {
                    var previousValue = _form;
                    _form = value;
                    // The fixup reads this.Form as the new value, so the field must be assigned
                    // before it runs.
                    FixupForm(previousValue);
                }
            }
        }

        private Visit _visit;
        public virtual Visit Visit
        {
            get { return _visit; }
            set
            {
                if (!ReferenceEquals(_visit, value))
                {
                    var previousValue = _visit;
                    _visit = value;
                    FixupVisit(previousValue);
                }
            }
        }

        private void FixupForm(Form previousValue)
        {
            // The Contains checks keep the remove and add from acting twice when a collection
            // already reflects the change.
            if (previousValue != null && previousValue.FormVisibilityByVisitForSubjects.Contains(this))
            {
                previousValue.FormVisibilityByVisitForSubjects.Remove(this);
            }

            // Setting Form to null only detaches this link; FormId keeps its last value.
            if (this.Form != null)
            {
                if (!this.Form.FormVisibilityByVisitForSubjects.Contains(this))
                {
                    this.Form.FormVisibilityByVisitForSubjects.Add(this);
                }

                // Update the foreign key to account for the relationship change.
                if (FormId != this.Form.FormId)
                {
                    // This write goes through the FormId setter, which keeps Form because the ids
                    // now match, so the two do not loop.
                    FormId = this.Form.FormId;
                }
            }
        }

        /// <summary>
        /// Mirrors FixupForm for the Visit side and the Visit's FormVisibilityByVisitForSubjects
        /// collection.
        /// </summary>
        private void FixupVisit(Visit previousValue)
        {
            if (previousValue != null && previousValue.FormVisibilityByVisitForSubjects.Contains(this))
            {
                previousValue.FormVisibilityByVisitForSubjects.Remove(this);
            }

            if (this.Visit != null)
            {
                if (!this.Visit.FormVisibilityByVisitForSubjects.Contains(this))
                {
                    this.Visit.FormVisibilityByVisitForSubjects.Add(this);
                }

                // Update the foreign key to account for the relationship change.
                if (VisitId != this.Visit.VisitId)
                {
                    VisitId = this.Visit.VisitId;
                }
            }
        }

    }
}

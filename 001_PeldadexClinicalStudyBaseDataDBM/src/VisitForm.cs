/*
 * Joins a Visit to a Form with a SortOrder and keeps VisitId and FormId in step with the Visit and
 * Form references and with both parents' VisitForms collections. Setting a reference removes this
 * object from the previous parent's VisitForms, adds it to the new parent's list unless it is
 * already there, and copies that parent's id into the key. Setting a key to another value clears
 * any reference whose id disagrees, which detaches it through the same fixup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    public class VisitForm
    {
        private int _visitId;
        public virtual int VisitId
        {
            get { return _visitId; }
            set
            {
                if (_visitId != value)
                {
                    // Clearing Visit before storing the key removes this row from the old Visit's
                    // VisitForms; e.g. Visit id 3 and VisitId set to 4 gives Visit null and
                    // VisitId 4.
                    if (this.Visit != null && this.Visit.VisitId != value)
                    {
                        this.Visit = null;
                    }
                    _visitId = value;
                }
            }
        }
        private int _formId;
        public virtual int FormId
        {
            get { return _formId; }
            set
            {
                if (_formId != value)
                {
                    if (this.Form != null && this.Form.FormId != value)
                    {
                        this.Form = null;
                    }
                    _formId = value;
                }
            }
        }
        public virtual int SortOrder { get; set; }
        private Form _form;
        public virtual Form Form
        {
            get { return _form; }
            set
            {
                // Reassigning the same instance is ignored, so no fixup runs and the collections
                // stay untouched.
                if (!ReferenceEquals(_form, value))
                {
                    var previousValue = _form;
                    _form = value;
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
                    // FixupVisit reads this.Visit, so the field must already hold the new value.
                    FixupVisit(previousValue);
                }
            }
        }

        /// <summary>
        /// With Form null, only the removal happens and FormId keeps its old value. With a new Form
        /// of id 9, the row joins its VisitForms and FormId becomes 9, and the FormId setter leaves
        /// Form alone because the ids match.
        /// </summary>
        private void FixupForm(Form previousValue)
        {
            if (previousValue != null && previousValue.VisitForms.Contains(this))
            {
                previousValue.VisitForms.Remove(this);
            }

            if (this.Form != null)
            {
                if (!this.Form.VisitForms.Contains(this))
                {
                    this.Form.VisitForms.Add(this);
                }

                // Update the foreign key to account for the relationship change.
                if (FormId != this.Form.FormId)
                {
                    FormId = this.Form.FormId;
                }
            }
        }

        /// <summary>
        /// Same steps as FixupForm, applied to the Visit reference, VisitId and the Visit's
        /// VisitForms.
        /// </summary>
        private void FixupVisit(Visit previousValue)
        {
            if (previousValue != null && previousValue.VisitForms.Contains(this))
            {
                previousValue.VisitForms.Remove(this);
            }

            if (this.Visit != null)
            {
                if (!this.Visit.VisitForms.Contains(this))
                {
                    this.Visit.VisitForms.Add(this);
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

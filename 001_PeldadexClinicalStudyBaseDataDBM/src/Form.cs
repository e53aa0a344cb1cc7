/*
 * Describes a form: its text fields, display flags, ordering, status, audit and double-check
 * fields, and four child collections (visibility rows, questions, visit links and appointment
 * links). Each collection property creates a FixupCollection on first read and attaches a matching
 * handler. Each handler sets a child's Form to this form when the child is added, and clears it on
 * removal if it still points here. The setters move the handler from the replaced collection to
 * the new one, so only the collection currently held drives the links.
 */
using System;
using System.Collections.Generic;
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    public class Form
    {
    	
        #region Primitive Properties
        public virtual int FormId { get; set; }
        public virtual string Name { get; set; }
        public virtual string Code { get; set; }
        public virtual int FormType { get; set; }
        public virtual string Title { get; set; }
        public virtual string Description { get; set; }
        public virtual string Directions { get; set; }
        public virtual string Header { get; set; }
        public virtual string Trailer { get; set; }
        public virtual bool IsFilledBySubject { get; set; }
        public virtual bool ShowTotalScore { get; set; }
        /// <summary>
        /// Nullable, so a form can be stored with no layout type; the plain int FormType, SortOrder
        /// and Status always hold a value, 0 by default.
        /// </summary>
        public virtual Nullable<int> LayoutType { get; set; }
        public virtual int SortOrder { get; set; }
        public virtual int Status { get; set; }
        /// <summary>
        /// CreatedOn cannot be null and reads as DateTime.MinValue until it is set, while UpdatedOn
        /// stays null until a value is assigned.
        /// </summary>
        public virtual System.DateTime CreatedOn { get; set; }
        public virtual Nullable<System.DateTime> UpdatedOn { get; set; }
        public virtual string CreatedBy { get; set; }
        public virtual string UpdatedBy { get; set; }
        /// <summary>
        /// DoubleChecked, DoubleCheckedOn and DoubleCheckedBy are independent; nothing here
        /// requires the date or user to be filled when the flag is true.
        /// </summary>
        public virtual Nullable<bool> DoubleChecked { get; set; }
        public virtual Nullable<System.DateTime> DoubleCheckedOn { get; set; }
        public virtual string DoubleCheckedBy { get; set; }

        #endregion

    	#region Navigation Properties
    	/// <summary>
    	/// Backing field that stays null until the getter is first read or the setter assigns a
    	/// collection.
    	/// </summary>
    	private ICollection<FormVisibilityByVisitForSubject> _formVisibilityByVisitForSubjects;
        public virtual ICollection<FormVisibilityByVisitForSubject> FormVisibilityByVisitForSubjects
        {
            get
            {
                // Because the collection is created lazily, the getter never returns null, even
                // after null was assigned: the next read builds a fresh, empty, hooked collection.
                if (_formVisibilityByVisitForSubjects == null)
                {
                    var newCollection = new FixupCollection<FormVisibilityByVisitForSubject>();
                    newCollection.CollectionChanged += FixupFormVisibilityByVisitForSubjects;
                    _formVisibilityByVisitForSubjects = newCollection;
                }
                return _formVisibilityByVisitForSubjects;
            }
            set
            {
                // Assigning the instance already held does nothing, so its handler stays attached
                // exactly once.
                if (!ReferenceEquals(_formVisibilityByVisitForSubjects, value))
                {
                    var previousValue = _formVisibilityByVisitForSubjects as FixupCollection<FormVisibilityByVisitForSubject>;
                    if (previousValue != null)
                    {
                        // Detaching first means later changes to the discarded collection no
                        // longer rewrite Form on its items.
                        previousValue.CollectionChanged -= FixupFormVisibilityByVisitForSubjects;
                    }
                    // Items already in the assigned collection are not visited, so their Form
                    // values stay as they were; only later adds and removes are synced.
                    _formVisibilityByVisitForSubjects = value;
                    var newValue = value as FixupCollection<FormVisibilityByVisitForSubject>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupFormVisibilityByVisitForSubjects;
                    }
                }
            }
        }
        private ICollection<Question> _questions;
        /// <summary>
        /// Same lazy, self-hooking pattern: calling Questions.Add(q) raises CollectionChanged, and
        /// FixupQuestions then sets q.Form to this form.
        /// </summary>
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
                if (!ReferenceEquals(_questions, value))
                {
                    var previousValue = _questions as FixupCollection<Question>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupQuestions;
                    }
                    _questions = value;
                    // An ICollection that is not a FixupCollection, such as a List, makes this
                    // cast null, so no handler is attached and Question.Form is not kept in step.
                    var newValue = value as FixupCollection<Question>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupQuestions;
                    }
                }
            }
        }
        private ICollection<VisitForm> _visitForms;
        public virtual ICollection<VisitForm> VisitForms
        {
            get
            {
                if (_visitForms == null)
                {
                    var newCollection = new FixupCollection<VisitForm>();
                    newCollection.CollectionChanged += FixupVisitForms;
                    _visitForms = newCollection;
                }
                return _visitForms;
            }
            set
            {
                if (!ReferenceEquals(_visitForms, value))
                {
                    var previousValue = _visitForms as FixupCollection<VisitForm>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupVisitForms;
                    }
                    _visitForms = value;
                    // Only FixupCollection instances raise the event this handler relies on, so
                    // VisitForm.Form is synced only through them.
                    var newValue = value as FixupCollection<VisitForm>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupVisitForms;
                    }
                }
            }
        }
        private ICollection<AppointmentForm> _appointmentForms;
        public virtual ICollection<AppointmentForm> AppointmentForms
        {
            get
            {
                if (_appointmentForms == null)
                {
                    var newCollection = new FixupCollection<AppointmentForm>();
                    newCollection.CollectionChanged += FixupAppointmentForms;
                    _appointmentForms = newCollection;
                }
                return _appointmentForms;
            }
            set
            {
                if (!ReferenceEquals(_appointmentForms, value))
                {
                    var previousValue = _appointmentForms as FixupCollection<AppointmentForm>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupAppointmentForms;
                    }
                    _appointmentForms = value;
                    var newValue = value as FixupCollection<AppointmentForm>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupAppointmentForms;
                    }
                }
            }
        }

    	#endregion

    	#region Association Fixup
    
        /// <summary>
        /// Runs on every CollectionChanged of FormVisibilityByVisitForSubjects. NewItems and
        /// OldItems are each checked for null because an event may carry only one of them; for
        /// example, an add has no OldItems.
        /// </summary>
        private void FixupFormVisibilityByVisitForSubjects(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (FormVisibilityByVisitForSubject item in e.NewItems)
                {
                    item.Form = this;
                }
            }

            if (e.OldItems != null)
            {
                foreach (FormVisibilityByVisitForSubject item in e.OldItems)
                {
                    // The identity check protects a row that was reassigned in the meantime. If
                    // row r was pointed at form B and then removed here, r.Form is B and is left
                    // alone.
                    if (ReferenceEquals(item.Form, this))
                    {
                        item.Form = null;
                    }
                }
            }
        }

        /// <summary>
        /// Performs the same two-step sync for questions: additions point Question.Form here, and
        /// removals clear it only while it still refers to this form.
        /// </summary>
        private void FixupQuestions(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Question item in e.NewItems)
                {
                    item.Form = this;
                }
            }

            if (e.OldItems != null)
            {
                foreach (Question item in e.OldItems)
                {
                    if (ReferenceEquals(item.Form, this))
                    {
                        item.Form = null;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps VisitForm.Form in step with VisitForms, using the same add-then-remove passes as
        /// the other handlers.
        /// </summary>
        private void FixupVisitForms(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (VisitForm item in e.NewItems)
                {
                    item.Form = this;
                }
            }

            if (e.OldItems != null)
            {
                foreach (VisitForm item in e.OldItems)
                {
                    if (ReferenceEquals(item.Form, this))
                    {
                        item.Form = null;
                    }
                }
            }
        }

        /// <summary>
        /// New items are linked before old items are unlinked, so an event that carries both lists
        /// is handled in that order.
        /// </summary>
        private void FixupAppointmentForms(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (AppointmentForm item in e.NewItems)
                {
                    item.Form = this;
                }
            }

            if (e.OldItems != null)
            {
                foreach (AppointmentForm item in e.OldItems)
                {
                    if (ReferenceEquals(item.Form, this))
                    {
                        item.Form = null;
                    }
                }
            }
        }

    	#endregion

	}
}

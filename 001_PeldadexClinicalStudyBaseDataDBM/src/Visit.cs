/*
 * Holds one visit with its key fields and keeps every association to it consistent from both
 * sides. Arm and VisitType are single references paired with ArmId and VisitTypeId. Assigning a
 * reference moves this visit between the old and new parent's Visits and copies the parent's id,
 * while assigning an id that disagrees drops the reference. Six collections are created lazily and
 * wired to CollectionChanged handlers. Four of these handlers set or clear each item's Visit,
 * while the handlers for Subjects and VisitSteps add or remove this visit in each item's own
 * Visits collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    public class Visit
    {
        #region Primitive Properties
    
        public virtual int VisitId {get; set;}
    
        /// <summary>
        /// Follows the same key/reference rule as ArmId. When the new id differs from the attached
        /// VisitType's id, the reference is cleared first, which runs FixupVisitType and takes this
        /// visit out of that type's Visits. Only then is the key stored.
        /// </summary>
        public virtual int VisitTypeId
        {
            get { return _visitTypeId; }
            set
            {
                // Assigning the value already held does nothing, so rewriting the same id never
                // clears VisitType.
                if (_visitTypeId != value)
                {
                    // When FixupVisitType itself writes the reference's id, this test is false and
                    // the reference survives.
                    if (this.VisitType != null && this.VisitType.VisitTypeId != value)
                    {
                        this.VisitType = null;
                    }
                    _visitTypeId = value;
                }
            }
        }
        private int _visitTypeId;
    
        /// <summary>
        /// Example: Arm has ArmId 4 and ArmId is set to 9. Arm is set to null, FixupArm removes
        /// this visit from that arm's Visits, and the key becomes 9 with no arm attached. Setting 4
        /// again afterwards does not reattach the arm.
        /// </summary>
        public virtual int ArmId
        {
            get { return _armId; }
            set
            {
                if (_armId != value)
                {
                    if (this.Arm != null && this.Arm.ArmId != value)
                    {
                        this.Arm = null;
                    }
                    _armId = value;
                }
            }
        }
        private int _armId;
    
        public virtual string Name {get; set;}
    
        public virtual string Code {get; set;}
    
        public virtual string Description {get; set;}
    
        public virtual Nullable<int> DayFrom {get; set;}
    
        public virtual Nullable<int> DayTo {get; set;}
    
        public virtual int SortOrder {get; set;}
    
        public virtual int Status {get; set;}
    
        public virtual DateTime CreatedOn {get; set;}
    
        public virtual Nullable<System.DateTime> UpdatedOn {get; set;}

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// Assigning the same object again does nothing. A different object is stored before
        /// FixupArm runs, so the fixup and the ArmId setter both read the new arm.
        /// </summary>
        public virtual Arm Arm
        {
            get { return _arm; }
            set
            {
                if (!ReferenceEquals(_arm, value))
                {
                    var previousValue = _arm;
                    _arm = value;
                    FixupArm(previousValue);
                }
            }
        }
        private Arm _arm;
    
        /// <summary>
        /// Four one-to-many collections follow the same pattern. The getter creates a
        /// FixupCollection wired to its handler when the field is null, so reading never yields
        /// null. The setter moves the handler from the old collection to the new one.
        /// </summary>
        public virtual ICollection<FormVisibilityByVisitForSubject> FormVisibilityByVisitForSubjects
        {
            get
            {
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
                // Replacing the collection does not change the Visit of items in either the old or
                // the new collection. Only later add and remove events on a wired FixupCollection
                // do.
                if (!ReferenceEquals(_formVisibilityByVisitForSubjects, value))
                {
                    // Only a FixupCollection has the handler attached. A plain ICollection
                    // assigned here is stored without one, so changes to it do not update the
                    // items' Visit.
                    var previousValue = _formVisibilityByVisitForSubjects as FixupCollection<FormVisibilityByVisitForSubject>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupFormVisibilityByVisitForSubjects;
                    }
                    _formVisibilityByVisitForSubjects = value;
                    var newValue = value as FixupCollection<FormVisibilityByVisitForSubject>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupFormVisibilityByVisitForSubjects;
                    }
                }
            }
        }
        private ICollection<FormVisibilityByVisitForSubject> _formVisibilityByVisitForSubjects;
    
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
                    var newValue = value as FixupCollection<VisitForm>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupVisitForms;
                    }
                }
            }
        }
        private ICollection<VisitForm> _visitForms;
    
        /// <summary>
        /// Mirrors Arm: the new reference is stored before FixupVisitType runs, and reassigning the
        /// same object skips the fixup.
        /// </summary>
        public virtual VisitType VisitType
        {
            get { return _visitType; }
            set
            {
                if (!ReferenceEquals(_visitType, value))
                {
                    var previousValue = _visitType;
                    _visitType = value;
                    FixupVisitType(previousValue);
                }
            }
        }
        private VisitType _visitType;
    
        public virtual ICollection<Appointment> Appointments
        {
            get
            {
                if (_appointments == null)
                {
                    var newCollection = new FixupCollection<Appointment>();
                    newCollection.CollectionChanged += FixupAppointments;
                    _appointments = newCollection;
                }
                return _appointments;
            }
            set
            {
                if (!ReferenceEquals(_appointments, value))
                {
                    var previousValue = _appointments as FixupCollection<Appointment>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupAppointments;
                    }
                    _appointments = value;
                    var newValue = value as FixupCollection<Appointment>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupAppointments;
                    }
                }
            }
        }
        private ICollection<Appointment> _appointments;
    
        /// <summary>
        /// Subjects and VisitSteps are many-to-many. Their handlers update each item's Visits
        /// collection instead of a single Visit reference.
        /// </summary>
        public virtual ICollection<Subject> Subjects
        {
            get
            {
                if (_subjects == null)
                {
                    var newCollection = new FixupCollection<Subject>();
                    newCollection.CollectionChanged += FixupSubjects;
                    _subjects = newCollection;
                }
                return _subjects;
            }
            set
            {
                if (!ReferenceEquals(_subjects, value))
                {
                    var previousValue = _subjects as FixupCollection<Subject>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupSubjects;
                    }
                    _subjects = value;
                    var newValue = value as FixupCollection<Subject>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupSubjects;
                    }
                }
            }
        }
        private ICollection<Subject> _subjects;
    
        public virtual ICollection<VisitStep> VisitSteps
        {
            get
            {
                if (_visitSteps == null)
                {
                    var newCollection = new FixupCollection<VisitStep>();
                    newCollection.CollectionChanged += FixupVisitSteps;
                    _visitSteps = newCollection;
                }
                return _visitSteps;
            }
            set
            {
                if (!ReferenceEquals(_visitSteps, value))
                {
                    var previousValue = _visitSteps as FixupCollection<VisitStep>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupVisitSteps;
                    }
                    _visitSteps = value;
                    var newValue = value as FixupCollection<VisitStep>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupVisitSteps;
                    }
                }
            }
        }
        private ICollection<VisitStep> _visitSteps;
    
        public virtual ICollection<VisitStepVisitSequence> VisitStepVisitSequences
        {
            get
            {
                if (_visitStepVisitSequences == null)
                {
                    var newCollection = new FixupCollection<VisitStepVisitSequence>();
                    newCollection.CollectionChanged += FixupVisitStepVisitSequences;
                    _visitStepVisitSequences = newCollection;
                }
                return _visitStepVisitSequences;
            }
            set
            {
                if (!ReferenceEquals(_visitStepVisitSequences, value))
                {
                    var previousValue = _visitStepVisitSequences as FixupCollection<VisitStepVisitSequence>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupVisitStepVisitSequences;
                    }
                    _visitStepVisitSequences = value;
                    var newValue = value as FixupCollection<VisitStepVisitSequence>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupVisitStepVisitSequences;
                    }
                }
            }
        }
        private ICollection<VisitStepVisitSequence> _visitStepVisitSequences;

        #endregion

        #region Association Fixup
    
        /// <summary>
        /// Keeps both sides of the arm link in step. The visit leaves the previous arm's Visits,
        /// joins the new arm's Visits once, and takes the arm's ArmId. Assigning null only removes
        /// the visit from the old arm and leaves ArmId unchanged.
        /// </summary>
        private void FixupArm(Arm previousValue)
        {
            if (previousValue != null && previousValue.Visits.Contains(this))
            {
                previousValue.Visits.Remove(this);
            }
    
            if (this.Arm != null)
            {
                if (!this.Arm.Visits.Contains(this))
                {
                    this.Arm.Visits.Add(this);
                }
                // Writing ArmId here does not clear Arm. The setter only clears Arm when the new
                // id differs from Arm.ArmId, and the two are now equal.
                if (ArmId != this.Arm.ArmId)
                {
                    ArmId = this.Arm.ArmId;
                }
            }
        }
    
        /// <summary>
        /// Applies the same steps as FixupArm to the VisitType link and VisitTypeId. When the new
        /// value is null, the old key stays.
        /// </summary>
        private void FixupVisitType(VisitType previousValue)
        {
            if (previousValue != null && previousValue.Visits.Contains(this))
            {
                previousValue.Visits.Remove(this);
            }
    
            if (this.VisitType != null)
            {
                if (!this.VisitType.Visits.Contains(this))
                {
                    this.VisitType.Visits.Add(this);
                }
                if (VisitTypeId != this.VisitType.VisitTypeId)
                {
                    VisitTypeId = this.VisitType.VisitTypeId;
                }
            }
        }
    
        /// <summary>
        /// Runs on every change to FormVisibilityByVisitForSubjects. New items get Visit set to
        /// this visit, and removed items lose it.
        /// </summary>
        private void FixupFormVisibilityByVisitForSubjects(object sender, NotifyCollectionChangedEventArgs e)
        {
            // NewItems and OldItems are null when the event carries no added or removed items, so
            // each is checked before its loop. A Reset event without item lists therefore leaves
            // every item's Visit unchanged.
            if (e.NewItems != null)
            {
                foreach (FormVisibilityByVisitForSubject item in e.NewItems)
                {
                    item.Visit = this;
                }
            }
    
            if (e.OldItems != null)
            {
                // Removed items are cleared only while they still point here, so an item already
                // moved to another visit keeps that link.
                foreach (FormVisibilityByVisitForSubject item in e.OldItems)
                {
                    if (ReferenceEquals(item.Visit, this))
                    {
                        item.Visit = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Applies the same one-to-many handling as FixupFormVisibilityByVisitForSubjects to
        /// VisitForms, including the check that a removed item still points here.
        /// </summary>
        private void FixupVisitForms(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (VisitForm item in e.NewItems)
                {
                    item.Visit = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (VisitForm item in e.OldItems)
                {
                    if (ReferenceEquals(item.Visit, this))
                    {
                        item.Visit = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Applies the same one-to-many handling to Appointments: added appointments point at this
        /// visit, and removed ones are cleared only if they still do.
        /// </summary>
        private void FixupAppointments(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Appointment item in e.NewItems)
                {
                    item.Visit = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Appointment item in e.OldItems)
                {
                    if (ReferenceEquals(item.Visit, this))
                    {
                        item.Visit = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Adds this visit to each added subject's Visits and removes it from each removed
        /// subject's Visits. The Contains checks keep this visit from being listed twice and skip
        /// subjects that do not list it.
        /// </summary>
        private void FixupSubjects(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Subject item in e.NewItems)
                {
                    if (!item.Visits.Contains(this))
                    {
                        item.Visits.Add(this);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Subject item in e.OldItems)
                {
                    if (item.Visits.Contains(this))
                    {
                        item.Visits.Remove(this);
                    }
                }
            }
        }
    
        /// <summary>
        /// Applies the same many-to-many handling as FixupSubjects to each VisitStep's Visits
        /// collection.
        /// </summary>
        private void FixupVisitSteps(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (VisitStep item in e.NewItems)
                {
                    if (!item.Visits.Contains(this))
                    {
                        item.Visits.Add(this);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (VisitStep item in e.OldItems)
                {
                    if (item.Visits.Contains(this))
                    {
                        item.Visits.Remove(this);
                    }
                }
            }
        }
    
        /// <summary>
        /// Applies the same one-to-many handling to VisitStepVisitSequences, setting or clearing
        /// each item's Visit.
        /// </summary>
        private void FixupVisitStepVisitSequences(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (VisitStepVisitSequence item in e.NewItems)
                {
                    item.Visit = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (VisitStepVisitSequence item in e.OldItems)
                {
                    if (ReferenceEquals(item.Visit, this))
                    {
                        item.Visit = null;
                    }
                }
            }
        }

        #endregion

    }
}

/*
 * Holds a scheduled appointment for a subject and visit, made by an app user, together with the
 * forms and recreational drug or substance records attached to it. Each of the three references
 * (AppUser, Subject, Visit) is paired with an integer key and kept in step the same way: setting
 * the reference moves this appointment between the old and new owner's Appointments and copies the
 * owner's id, while setting a key that disagrees with the loaded owner drops that reference. The
 * two child collections are FixupCollection instances whose CollectionChanged event sets or clears
 * each item's Appointment, so adding an item to the collection also points it back here.
 */
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Data.Objects.DataClasses;
    using System.Linq;
    
    public class Appointment
    {
        #region Primitive Properties
    
        public virtual int AppointmentId
        {
            get;
            set;
        }
    
        /// <summary>
        /// Example: Subject is loaded with SubjectId 3 and the key is set to 9. Subject is set to
        /// null first, which removes this appointment from subject 3's Appointments, and then 9 is
        /// stored. The same holds for VisitId and AppUserId.
        /// </summary>
        public virtual int SubjectId
        {
            get { return _subjectId; }
            set
            {
                if (_subjectId != value)
                {
                    if (Subject != null && Subject.SubjectId != value)
                    {
                        Subject = null;
                    }
                    _subjectId = value;
                }
            }
        }
        private int _subjectId;
    
        public virtual int VisitId
        {
            get { return _visitId; }
            set
            {
                if (_visitId != value)
                {
                    if (Visit != null && Visit.VisitId != value)
                    {
                        Visit = null;
                    }
                    _visitId = value;
                }
            }
        }
        private int _visitId;
    
        /// <summary>
        /// Unlike the other keys, SiteId has no navigation property and nothing here keeps it in
        /// step with any other object.
        /// </summary>
        public virtual int SiteId
        {
            get;
            set;
        }
    
        public virtual int AppUserId
        {
            get { return _appUserId; }
            set
            {
                if (_appUserId != value)
                {
                    if (AppUser != null && AppUser.AppUserId != value)
                    {
                        AppUser = null;
                    }
                    _appUserId = value;
                }
            }
        }
        private int _appUserId;
    
        public virtual string Title
        {
            get;
            set;
        }
    
        public virtual string Location
        {
            get;
            set;
        }
    
        public virtual string Description
        {
            get;
            set;
        }
    
        public virtual System.DateTime StartTime
        {
            get;
            set;
        }
    
        public virtual System.DateTime EndTime
        {
            get;
            set;
        }
    
        public virtual int Duration
        {
            get;
            set;
        }
    
        public virtual int Status
        {
            get;
            set;
        }
    
        public virtual string ScheduledBy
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

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// Assigning another user runs FixupAppUser with the replaced user; reassigning the same
        /// instance is skipped.
        /// </summary>
        public virtual AppUser AppUser
        {
            get { return _appUser; }
            set
            {
                if (!ReferenceEquals(_appUser, value))
                {
                    var previousValue = _appUser;
                    _appUser = value;
                    FixupAppUser(previousValue);
                }
            }
        }
        private AppUser _appUser;
    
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
        private Subject _subject;
    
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
        private Visit _visit;
    
        /// <summary>
        /// Created on first read, so the getter never returns null unless a caller has assigned
        /// null. The handler is attached at creation so every later add or remove fixes up the
        /// items' Appointment.
        /// </summary>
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
                    // The handler is detached from the old collection so changes to it no longer
                    // touch this appointment's forms.
                    var previousValue = _appointmentForms as FixupCollection<AppointmentForm>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupAppointmentForms;
                    }
                    _appointmentForms = value;
                    // Only a FixupCollection gets the handler. Any other ICollection is stored as
                    // given, and adding to it leaves each form's Appointment as it was.
                    var newValue = value as FixupCollection<AppointmentForm>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupAppointmentForms;
                    }
                }
            }
        }
        private ICollection<AppointmentForm> _appointmentForms;
    
        public virtual ICollection<RecreationalDrugOrSubstance> RecreationalDrugOrSubstances
        {
            get
            {
                if (_recreationalDrugOrSubstances == null)
                {
                    var newCollection = new FixupCollection<RecreationalDrugOrSubstance>();
                    newCollection.CollectionChanged += FixupRecreationalDrugOrSubstances;
                    _recreationalDrugOrSubstances = newCollection;
                }
                return _recreationalDrugOrSubstances;
            }
            set
            {
                if (!ReferenceEquals(_recreationalDrugOrSubstances, value))
                {
                    var previousValue = _recreationalDrugOrSubstances as FixupCollection<RecreationalDrugOrSubstance>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupRecreationalDrugOrSubstances;
                    }
                    _recreationalDrugOrSubstances = value;
                    var newValue = value as FixupCollection<RecreationalDrugOrSubstance>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupRecreationalDrugOrSubstances;
                    }
                }
            }
        }
        private ICollection<RecreationalDrugOrSubstance> _recreationalDrugOrSubstances;

        #endregion

        #region Association Fixup
    
        /// <summary>
        /// Called after _appUser is set; previousValue is the user being replaced. The new user
        /// gets this appointment in its Appointments if missing, and AppUserId is updated to match.
        /// </summary>
        private void FixupAppUser(AppUser previousValue)
        {
            if (previousValue != null && previousValue.Appointments.Contains(this))
            {
                previousValue.Appointments.Remove(this);
            }
    
            if (AppUser != null)
            {
                if (!AppUser.Appointments.Contains(this))
                {
                    AppUser.Appointments.Add(this);
                }
                // Goes through the AppUserId setter, which keeps the reference because the ids now
                // agree.
                if (AppUserId != AppUser.AppUserId)
                {
                    AppUserId = AppUser.AppUserId;
                }
            }
        }
    
        private void FixupSubject(Subject previousValue)
        {
            if (previousValue != null && previousValue.Appointments.Contains(this))
            {
                previousValue.Appointments.Remove(this);
            }
    
            if (Subject != null)
            {
                if (!Subject.Appointments.Contains(this))
                {
                    Subject.Appointments.Add(this);
                }
                if (SubjectId != Subject.SubjectId)
                {
                    SubjectId = Subject.SubjectId;
                }
            }
        }
    
        /// <summary>
        /// Same steps as FixupAppUser, applied to the visit and VisitId.
        /// </summary>
        private void FixupVisit(Visit previousValue)
        {
            if (previousValue != null && previousValue.Appointments.Contains(this))
            {
                previousValue.Appointments.Remove(this);
            }
    
            if (Visit != null)
            {
                if (!Visit.Appointments.Contains(this))
                {
                    Visit.Appointments.Add(this);
                }
                if (VisitId != Visit.VisitId)
                {
                    VisitId = Visit.VisitId;
                }
            }
        }
    
        /// <summary>
        /// Handles CollectionChanged for AppointmentForms. NewItems and OldItems are each null when
        /// no items of that kind changed, so both are checked. Each added form is pointed at this
        /// appointment through its own Appointment setter.
        /// </summary>
        private void FixupAppointmentForms(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (AppointmentForm item in e.NewItems)
                {
                    item.Appointment = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (AppointmentForm item in e.OldItems)
                {
                    // A removed form is cleared only if it still points here, so a form already
                    // moved to another appointment keeps its new owner.
                    if (ReferenceEquals(item.Appointment, this))
                    {
                        item.Appointment = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Same rules as FixupAppointmentForms, applied to the RecreationalDrugOrSubstances
        /// collection.
        /// </summary>
        private void FixupRecreationalDrugOrSubstances(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (RecreationalDrugOrSubstance item in e.NewItems)
                {
                    item.Appointment = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (RecreationalDrugOrSubstance item in e.OldItems)
                {
                    if (ReferenceEquals(item.Appointment, this))
                    {
                        item.Appointment = null;
                    }
                }
            }
        }

        #endregion
    }
}

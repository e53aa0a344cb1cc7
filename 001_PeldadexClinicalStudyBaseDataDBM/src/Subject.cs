/*
 * Models a study subject and keeps its relationships consistent in memory: a SiteId key paired
 * with a Site reference, plus five child collections. Setting Site runs FixupSite, which moves
 * this subject from the old site's Subjects to the new one's and copies the site's SiteId. Setting
 * SiteId to a value that disagrees with the current Site drops that reference. Each collection is
 * built lazily as a FixupCollection whose change event runs a handler that sets or clears the
 * child's Subject. Visits is the exception: it is many-to-many, so its handler adds or removes
 * this subject in each visit's Subjects.
 */
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    using System;
    using System.Collections.Generic;
    
    public class Subject
    {
        /// <summary>
        /// Starts at 0, so a fresh Subject reports SiteId 0 until one is assigned or copied from a
        /// Site.
        /// </summary>
        private int _siteId;
        private Site _site;
        /// <summary>
        /// These stay null until their getters build them, and each getter attaches its handler at
        /// creation.
        /// </summary>
        private ICollection<SubjectAltNumber> _subjectAltNumbers;
        private ICollection<SubjectDrug> _subjectDrugs;
        private ICollection<Appointment> _appointments;
        private ICollection<RecreationalDrugOrSubstance> _recreationalDrugOrSubstances;
        private ICollection<Visit> _visits;
    
        public virtual int SubjectId { get; set; }

        public virtual int SiteId
        {
            get { return _siteId; }
            set
            {
                // Example: with Site.SiteId 5, setting SiteId to 7 sets Site to null, whose
                // FixupSite takes this subject out of that site's Subjects, and then stores 7.
                // Writing the current value again does nothing.
                if (_siteId != value)
                {
                    if (this.Site != null && this.Site.SiteId != value)
                    {
                        this.Site = null;
                    }
                    _siteId = value;
                }
            }
        }

        public virtual string Nickname { get; set; }

        public virtual string FamilyId { get; set; }

        public virtual string Notes { get; set; }

        public virtual string NIMHID { get; set; }

        public virtual string Gender { get; set; }

        public virtual int YearBorn { get; set; }

        public virtual int Status { get; set; }

        public virtual int SortOrder { get; set; }

        public virtual string FirstName { get; set; }

        public virtual string LastName { get; set; }

        public virtual string DateOfBirth { get; set; }

        public virtual DateTime CreatedOn { get; set; }

        public virtual Nullable<DateTime> UpdatedOn { get; set; }

        public virtual byte[] FirstNameEnc { get; set; }

        public virtual byte[] LastNameEnc { get; set; }

        public virtual byte[] DateOfBirthEnc { get; set; }

        public virtual Site Site
        {
            get { return _site; }
            set
            {
                // The reference check ends the chain if the Site side answers the Add in FixupSite
                // by setting Site back to this same object.
                if (!ReferenceEquals(_site, value))
                {
                    var previousValue = _site;
                    // _site is assigned before FixupSite runs, so when FixupSite writes SiteId,
                    // the SiteId setter sees a Site with that same id and keeps it.
                    _site = value;
                    FixupSite(previousValue);
                }
            }
        }

        public virtual ICollection<SubjectAltNumber> SubjectAltNumbers
        {
            get
            {
                // The first read builds the collection with its handler attached, so items added
                // through this property get their Subject set.
                if (_subjectAltNumbers == null)
                {
                    var newCollection = new FixupCollection<SubjectAltNumber>();
                    newCollection.CollectionChanged += FixupSubjectAltNumbers;
                    _subjectAltNumbers = newCollection;
                }
                return _subjectAltNumbers;
            }
            set
            {
                if (!ReferenceEquals(_subjectAltNumbers, value))
                {
                    // Only a FixupCollection raises the event the handlers need. Any other
                    // ICollection assigned here keeps its items but gets no fixup, and existing
                    // children are not re-pointed or released by the swap itself. The old
                    // collection is unsubscribed so later changes to it no longer touch this
                    // subject.
                    var previousValue = _subjectAltNumbers as FixupCollection<SubjectAltNumber>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupSubjectAltNumbers;
                    }
                    _subjectAltNumbers = value;
                    var newValue = value as FixupCollection<SubjectAltNumber>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupSubjectAltNumbers;
                    }
                }
            }
        }

        public virtual ICollection<SubjectDrug> SubjectDrugs
        {
            get
            {
                if (_subjectDrugs == null)
                {
                    var newCollection = new FixupCollection<SubjectDrug>();
                    newCollection.CollectionChanged += FixupSubjectDrugs;
                    _subjectDrugs = newCollection;
                }
                return _subjectDrugs;
            }
            set
            {
                if (!ReferenceEquals(_subjectDrugs, value))
                {
                    var previousValue = _subjectDrugs as FixupCollection<SubjectDrug>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupSubjectDrugs;
                    }
                    _subjectDrugs = value;
                    var newValue = value as FixupCollection<SubjectDrug>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupSubjectDrugs;
                    }
                }
            }
        }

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

        public virtual ICollection<Visit> Visits
        {
            get
            {
                if (_visits == null)
                {
                    var newCollection = new FixupCollection<Visit>();
                    newCollection.CollectionChanged += FixupVisits;
                    _visits = newCollection;
                }
                return _visits;
            }
            set
            {
                if (!ReferenceEquals(_visits, value))
                {
                    // Replacing Visits leaves the Subjects lists of visits in the old collection
                    // as they were; only later adds and removes on a FixupCollection run
                    // FixupVisits.
                    var previousValue = _visits as FixupCollection<Visit>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupVisits;
                    }
                    _visits = value;
                    var newValue = value as FixupCollection<Visit>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupVisits;
                    }
                }
            }
        }

        /// <summary>
        /// Receives the Site value from before the change. It removes this subject from the old
        /// site first, so a move from one site to another leaves it only in the new site's
        /// Subjects. The Contains checks stop it adding or removing twice when the other side has
        /// already made the change.
        /// </summary>
        private void FixupSite(Site previousValue)
        {
            if (previousValue != null && previousValue.Subjects.Contains(this))
            {
                previousValue.Subjects.Remove(this);
            }
    
            if (Site != null)
            {
                if (!Site.Subjects.Contains(this))
                {
                    Site.Subjects.Add(this);
                }
                // Copies the key so SiteId matches the new Site; when Site becomes null, SiteId
                // keeps its last value.
                if (SiteId != Site.SiteId)
                {
                    SiteId = Site.SiteId;
                }
            }
        }

        private void FixupSubjectAltNumbers(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                // Subject is set on every added item even if it already points to another subject,
                // which reassigns it here.
                foreach (SubjectAltNumber item in e.NewItems)
                {
                    item.Subject = this;
                }
            }
    
            // When one event carries both lists, as a replace does, the new item is attached
            // before the old one is released.
            if (e.OldItems != null)
            {
                foreach (SubjectAltNumber item in e.OldItems)
                {
                    // Only a reference that still points here is cleared, so an item that has
                    // moved on to another subject is left alone.
                    if (ReferenceEquals(item.Subject, this))
                    {
                        item.Subject = null;
                    }
                }
            }
        }

        private void FixupSubjectDrugs(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (SubjectDrug item in e.NewItems)
                {
                    // Setting Subject runs SubjectDrug.FixupSubject, which also removes the item
                    // from a previous subject's SubjectDrugs and copies this subject's SubjectId
                    // into it.
                    item.Subject = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (SubjectDrug item in e.OldItems)
                {
                    if (ReferenceEquals(item.Subject, this))
                    {
                        // Setting null runs SubjectDrug.FixupSubject, which removes the item from
                        // this subject's SubjectDrugs if it is still there and leaves its
                        // SubjectId unchanged.
                        item.Subject = null;
                    }
                }
            }
        }

        private void FixupAppointments(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Appointment item in e.NewItems)
                {
                    item.Subject = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Appointment item in e.OldItems)
                {
                    if (ReferenceEquals(item.Subject, this))
                    {
                        item.Subject = null;
                    }
                }
            }
        }

        private void FixupRecreationalDrugOrSubstances(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (RecreationalDrugOrSubstance item in e.NewItems)
                {
                    item.Subject = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (RecreationalDrugOrSubstance item in e.OldItems)
                {
                    if (ReferenceEquals(item.Subject, this))
                    {
                        item.Subject = null;
                    }
                }
            }
        }

        /// <summary>
        /// Visit to Subject is many-to-many, so instead of setting one reference this adds or
        /// removes the subject in the visit's own Subjects. The Contains checks keep the subject
        /// from being listed twice, and they stop the two sides adding each other back and forth if
        /// Visit handles its side the same way.
        /// </summary>
        private void FixupVisits(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Visit item in e.NewItems)
                {
                    if (!item.Subjects.Contains(this))
                    {
                        item.Subjects.Add(this);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Visit item in e.OldItems)
                {
                    // Removal does not check this subject's own Visits again; it takes the subject
                    // out of the visit's Subjects whenever it is listed there.
                    if (item.Subjects.Contains(this))
                    {
                        item.Subjects.Remove(this);
                    }
                }
            }
        }
    }
}

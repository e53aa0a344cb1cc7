namespace Peldadex.ClinicalStudy.Base.Data.DBModel {
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Data.Objects.DataClasses;
    
    /// <summary>
    /// Entity for a study site that owns its users and subjects. Both collections keep the
    /// back-reference on each child in step, so adding a user or subject here also sets its Site.
    /// </summary>
    public class Site {

        #region Private Members

        private int _siteId;
        private string _name;
        private string _code;
        private string _description;
        private int _status;
        private string _timeZoneId;
        private int _timeZoneOffset;
        private int _sortOrder;
        private System.DateTime _createdOn;
        private System.Nullable<System.DateTime> _updatedOn;
    
        #endregion

        #region Public Properties

        public virtual int SiteId {
            get { return this._siteId; }
            set { this._siteId = value; }
        }

        public virtual string Name {
            get { return this._name; }
            set { this._name = value; }
        }

        public virtual string Code {
            get { return this._code; }
            set { this._code = value; }
        }

        public virtual string Description {
            get { return this._description; }
            set { this._description = value; }
        }

        public virtual int Status {
            get { return this._status; }
            set { this._status = value; }
        }

        public virtual string TimeZoneId {
            get { return this._timeZoneId; }
            set { this._timeZoneId = value; }
        }

        public virtual int TimeZoneOffset {
            get { return this._timeZoneOffset; }
            set { this._timeZoneOffset = value; }
        }

        public virtual int SortOrder {
            get { return this._sortOrder; }
            set { this._sortOrder = value; }
        }

        public virtual DateTime CreatedOn {
            get { return this._createdOn; }
            set { this._createdOn = value; }
        }

        public virtual Nullable<System.DateTime> UpdatedOn {
            get { return this._updatedOn; }
            set { this._updatedOn = value; }
        }

        #endregion

        #region Public Navigation Properties
        private ICollection<AppUser> _appUsers;
        
        public virtual ICollection<AppUser> AppUsers
        {
            get
            {
                // The collection is created on first read and hooked to the fixup handler. Callers
                // never get null, and adding to it always sets the child's Site.
                if (_appUsers == null)
                {
                    var newCollection = new FixupCollection<AppUser>();
                    newCollection.CollectionChanged += FixupAppUsers;
                    _appUsers = newCollection;
                }
                return _appUsers;
            }
            set
            {
                // Reassigning the same instance is skipped so the handler is not detached and
                // attached again.
                if (!ReferenceEquals(_appUsers, value))
                {
                    // The old collection is unhooked first, so later edits to it no longer change
                    // children's Site.
                    var previousValue = _appUsers as FixupCollection<AppUser>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupAppUsers;
                    }
                    _appUsers = value;
                    // Only a FixupCollection raises the change events. Any other ICollection
                    // assigned here is stored but not kept in step with the children.
                    var newValue = value as FixupCollection<AppUser>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupAppUsers;
                    }
                }
            }
        }
        private ICollection<Subject> _subjects;
        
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

        #endregion

        #region Association Fixup
        
        /// <summary>
        /// Sets Site on added users. A removed user is cleared only if it still points at this
        /// site. A user already moved to another site keeps that site.
        /// </summary>
        private void FixupAppUsers(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (AppUser item in e.NewItems)
                {
                    item.Site = this;
                }
            }
            if (e.OldItems != null)
            {
                foreach (AppUser item in e.OldItems)
                {
                    // The reference check stops a removal from undoing a reassignment to another
                    // site.
                    if (ReferenceEquals(item.Site, this))
                    {
                        item.Site = null;
                    }
                }
            }
        }
        /// <summary>
        /// Same rule as for users: added subjects point here, and removed ones are cleared only
        /// while they still point here.
        /// </summary>
        private void FixupSubjects(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Subject item in e.NewItems)
                {
                    item.Site = this;
                }
            }
            if (e.OldItems != null)
            {
                foreach (Subject item in e.OldItems)
                {
                    if (ReferenceEquals(item.Site, this))
                    {
                        item.Site = null;
                    }
                }
            }
        }
        
        #endregion
    }
}

/*
 * Models a user row tied to one site and, optionally, to one membership record keyed by a Guid,
 * and keeps both sides of each link consistent in memory. Setting a foreign key id drops a
 * navigation reference that no longer matches it. Setting a navigation reference moves this user
 * from the old parent's AppUsers collection to the new one and copies the parent's key into the
 * id. The Appointments collection points each appointment added to it at this user and detaches
 * each one removed. FixupCollection supports that collection by refusing duplicates and by
 * clearing item by item so that the removal handlers run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    public class AppUser
    {
        public virtual int AppUserId { get; set; }

        /// <summary>
        /// Backing field for SiteId; it is assigned only inside the setter, so the navigation check
        /// runs on every change.
        /// </summary>
        private int _siteId;
        public virtual int SiteId
        {
            get { return _siteId; }
            set
            {
                try
                {
                    _settingFK = true;
                    if (_siteId != value)
                    {
                        // Example: with Site.SiteId 5, assigning 7 clears Site, which takes this
                        // user out of site 5's AppUsers, and then stores 7; assigning the current
                        // value again does nothing.
                        if (Site != null && Site.SiteId != value)
                        {
                            Site = null;
                        }
                        _siteId = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }

        /// <summary>
        /// RoleId has no navigation reference here, so changing it updates nothing else.
        /// </summary>
        public virtual int? RoleId { get; set; }
        public virtual string FirstName { get; set; }
        public virtual string LastName { get; set; }
        public virtual string Title { get; set; }
        public virtual int SortOrder { get; set; }
        public virtual string Comments { get; set; }
        public virtual int Status { get; set; }
        public virtual DateTime? UpdatedOn { get; set; }
        public virtual string UpdatedBy { get; set; }

        private Guid? _userId;
        public virtual Guid? UserId
        {
            get { return _userId; }
            set
            {
                try
                {
                    // The flag stops Fixupaspnet_Membership from writing null back into UserId
                    // when this setter clears a mismatched membership, so the id is not reset in a
                    // nested call before the new value is stored.
                    _settingFK = true;
                    if (_userId != value)
                    {
                        // Example: with a membership whose UserId is G1, assigning G2 nulls
                        // aspnet_Membership; the fixup removes this user from its AppUsers but
                        // skips the reset, and then G2 is stored.
                        if (aspnet_Membership != null && aspnet_Membership.UserId != value)
                        {
                            aspnet_Membership = null;
                        }
                        _userId = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }
        public virtual DateTime? CreatedOn { get; set; }
        public virtual string CreatedBy { get; set; }

        private aspnetMembership _aspnet_Membership;
        public virtual aspnetMembership aspnet_Membership
        {
            get { return _aspnet_Membership; }
            set
            {
                // Because the comparison is by reference, assigning the same object again skips
                // the fixup entirely.
                if (!ReferenceEquals(_aspnet_Membership, value))
                {
                    var previousValue = _aspnet_Membership;
                    _aspnet_Membership = value;
                    Fixupaspnet_Membership(previousValue);
                }
            }
        }

        private Site _site;
        public virtual Site Site
        {
            get { return _site; }
            set
            {
                if (!ReferenceEquals(_site, value))
                {
                    var previousValue = _site;
                    _site = value;
                    FixupSite(previousValue);
                }
            }
        }

        private ICollection<Appointment> _appointments;
        public virtual ICollection<Appointment> Appointments
        {
            get
            {
                // The collection is created lazily and subscribed to FixupAppointments, so items
                // added through this getter get their AppUser set.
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
                    // Only a FixupCollection is hooked up; any other ICollection assigned here is
                    // stored without a handler, so adding to it does not set AppUser on the
                    // appointments.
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

        /// <summary>
        /// Detaches this user from the old membership's AppUsers, attaches it to the new one if it
        /// is absent, and copies that membership's UserId. If a caller clears the membership
        /// directly, rather than through the UserId setter, UserId becomes null as well.
        /// </summary>
        private void Fixupaspnet_Membership(aspnetMembership previousValue)
        {
            if (previousValue != null && previousValue.AppUsers.Contains(this))
            {
                previousValue.AppUsers.Remove(this);
            }
            if (aspnet_Membership != null)
            {
                if (!aspnet_Membership.AppUsers.Contains(this))
                {
                    aspnet_Membership.AppUsers.Add(this);
                }
                if (UserId != aspnet_Membership.UserId)
                {
                    // The UserId setter then finds that the membership's id equals the new value,
                    // so it keeps the reference instead of clearing it.
                    UserId = aspnet_Membership.UserId;
                }
            }
            else if (!_settingFK)
            {
                UserId = default(Guid?);
            }
        }

        /// <summary>
        /// Follows the same steps as the membership fixup but has no else branch: SiteId is a
        /// non-nullable int, so clearing Site leaves it at its last value.
        /// </summary>
        private void FixupSite(Site previousValue)
        {
            if (previousValue != null && previousValue.AppUsers.Contains(this))
            {
                previousValue.AppUsers.Remove(this);
            }
            if (Site != null)
            {
                if (!Site.AppUsers.Contains(this))
                {
                    Site.AppUsers.Add(this);
                }
                if (SiteId != Site.SiteId)
                {
                    SiteId = Site.SiteId;
                }
            }
        }

        private void FixupAppointments(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Appointment item in e.NewItems)
                {
                    // Each added appointment is pointed at this user, including one that pointed
                    // at another user before.
                    item.AppUser = this;
                }
            }

            if (e.OldItems != null)
            {
                foreach (Appointment item in e.OldItems)
                {
                    // The reference check leaves alone an appointment that has already been given
                    // to a different user, so moving it between users does not end with null.
                    if (ReferenceEquals(item.AppUser, this))
                    {
                        item.AppUser = null;
                    }
                }
            }
        }

        /// <summary>
        /// Read only by Fixupaspnet_Membership; it is true only while a foreign key setter is
        /// running.
        /// </summary>
        private bool _settingFK = false;
    }

    public class FixupCollection<T> : ObservableCollection<T>
    {
        // When an item is removed from the collection clear it's back pointer
        protected override void ClearItems()
        {
            // Removing the items of a copy one at a time raises one Remove event per item, with
            // OldItems filled. The base Clear raises a single Reset event with no OldItems, which
            // the fixup handlers would skip. The copy also avoids changing the collection while
            // iterating over it.
            new List<T>(this).ForEach(t => Remove(t));
        }

        // When an item is added ensure it is not already related
        protected override void InsertItem(int index, T item)
        {
            // Contains uses the item's Equals; a duplicate is dropped silently and no Add event is
            // raised, so the handlers do not run for it again.
            if (!Contains(item))
            {
                base.InsertItem(index, item);
            }
        }
    }
}

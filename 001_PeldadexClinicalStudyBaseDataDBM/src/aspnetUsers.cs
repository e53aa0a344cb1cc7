/*
 * Two entity classes hold the columns of a user row and a membership row and keep the object links
 * between them, and to related entities, consistent on both ends in memory. Scalar properties only
 * store values. Each reference navigation setter records the old value and calls a private fixup
 * method that clears the old object's back-reference and points the new object at this one. Each
 * collection navigation lazily creates a FixupCollection whose CollectionChanged handler sets or
 * clears the back-reference on items as they are added or removed. On the membership side, UserId
 * and the aspnet_Users link also correct each other.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    /// <summary>
    /// User entity with three kinds of link: one membership, two profile links and two pairs of
    /// collections. The collections in each pair share an item type but set different
    /// back-reference properties on their items.
    /// </summary>
    public class aspnetUsers
    {
        /// <summary>
        /// Backing field for the one-to-one membership link. It is written only through the
        /// aspnet_Membership setter, so the fixup runs and the membership's aspnet_Users stays
        /// pointed at this user.
        /// </summary>
        private aspnetMembership _aspnet_Membership;
        /// <summary>
        /// Items in this collection get their aspnet_Users property set to this user, while items
        /// in the *1 collection below get aspnet_Users1 set instead.
        /// </summary>
        private ICollection<aspnetPersonalizationPerUser> _aspnet_PersonalizationPerUser;
        private ICollection<aspnetPersonalizationPerUser> _aspnet_PersonalizationPerUser1;
        /// <summary>
        /// Both profile fields hold the same type. The fixups for aspnet_Profile and
        /// aspnet_Profile1 write different back-reference properties on the profile, aspnet_Users
        /// and aspnet_Users1.
        /// </summary>
        private aspnetProfile _aspnet_Profile;
        private aspnetProfile _aspnet_Profile1;
        /// <summary>
        /// Stays null until the getter first reads it or the setter assigns it. After the lazy
        /// getter runs, it holds a FixupCollection wired to Fixupaspnet_UsersInRoles.
        /// </summary>
        private ICollection<aspnetUsersInRoles> _aspnet_UsersInRoles;
        private ICollection<aspnetUsersInRoles> _aspnet_UsersInRoles1;
        private Guid _applicationId;
        private Guid _userId;
        private String _userName;
        private String _loweredUserName;
        private String _mobileAlias;
        private Boolean _isAnonymous;
        private DateTime _lastActivityDate;

        #region Primitive Properties
    
        public virtual Guid ApplicationId
        {
            get { return   _applicationId ; }
            set { _applicationId = value; }
        }
        
        /// <summary>
        /// Plain store: unlike aspnetMembership.UserId, changing this value does not update or
        /// unlink a membership that is already linked.
        /// </summary>
        public virtual Guid UserId
        {
            get { return   _userId ; }
            set { _userId = value; }
        }
        
        public virtual String UserName
        {
            get { return   _userName ; }
            set { _userName = value; }
        }
        
        public virtual String LoweredUserName
        {
            get { return   _loweredUserName ; }
            set { _loweredUserName = value; }
        }
        
        public virtual String MobileAlias
        {
            get { return   _mobileAlias ; }
            set { _mobileAlias = value; }
        }
        
        public virtual Boolean IsAnonymous
        {
            get { return   _isAnonymous ; }
            set { _isAnonymous = value; }
        }
        
        public virtual DateTime LastActivityDate
        {
            get { return   _lastActivityDate ; }
            set { _lastActivityDate = value; }
        }

        #endregion


        #region Navigation Properties
    
        public virtual aspnetMembership aspnet_Membership
        {
            get
            {
                return _aspnet_Membership;
            }
            set
            {
                // The reference check stops the two-way fixup from recursing. When the
                // membership's setter assigns this user back, and this setter then sees the same
                // membership, it does nothing, so the exchange ends after one round.
                if (!object.ReferenceEquals(_aspnet_Membership, value))
                {
                    var previousValue = _aspnet_Membership;
                    _aspnet_Membership = value;
                    // The fixup runs after the field is updated, so it reads the new membership
                    // from the property and still has the old one passed in.
                    Fixupaspnet_Membership(previousValue);
                }
            }
        }
    
        public virtual ICollection<aspnetPersonalizationPerUser> aspnet_PersonalizationPerUser
        {
            get
            {
                // Lazy creation means the getter does not return null unless null was assigned and
                // not yet read. Because the handler is attached here, Add and Remove calls on the
                // returned collection update each item's aspnet_Users.
                if (_aspnet_PersonalizationPerUser == null)
                {
                    var newCollection = new FixupCollection<aspnetPersonalizationPerUser>();
                    newCollection.CollectionChanged += Fixupaspnet_PersonalizationPerUser;
                    _aspnet_PersonalizationPerUser = newCollection;
                }
                return _aspnet_PersonalizationPerUser;
            }
            set
            {
                // Reassigning the same instance is skipped, so the handler is never detached and
                // attached again or subscribed twice.
                if (!object.ReferenceEquals(_aspnet_PersonalizationPerUser, value))
                {
                    var previousValue = _aspnet_PersonalizationPerUser as FixupCollection<aspnetPersonalizationPerUser>;
                    if (previousValue != null)
                    {
                        // Detaching the handler from the old collection stops later edits to it
                        // from changing back-references to this user. The items still in it keep
                        // whatever aspnet_Users they had.
                        previousValue.CollectionChanged -= Fixupaspnet_PersonalizationPerUser;
                    }
                    _aspnet_PersonalizationPerUser = value;
                    // A plain ICollection that is not a FixupCollection is stored but gets no
                    // handler, so edits to it change no back-references. Items already in any
                    // assigned collection are left untouched, because only later changes raise the
                    // event.
                    var newValue = value as FixupCollection<aspnetPersonalizationPerUser>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += Fixupaspnet_PersonalizationPerUser;
                    }
                }
            }
        }
    
        /// <summary>
        /// Same pattern as aspnet_PersonalizationPerUser, but the handler writes the items'
        /// aspnet_Users1 property.
        /// </summary>
        public virtual ICollection<aspnetPersonalizationPerUser> aspnet_PersonalizationPerUser1
        {
            get
            {
                if (_aspnet_PersonalizationPerUser1 == null)
                {
                    var newCollection = new FixupCollection<aspnetPersonalizationPerUser>();
                    newCollection.CollectionChanged += Fixupaspnet_PersonalizationPerUser1;
                    _aspnet_PersonalizationPerUser1 = newCollection;
                }
                return _aspnet_PersonalizationPerUser1;
            }
            set
            {
                if (!object.ReferenceEquals(_aspnet_PersonalizationPerUser1, value))
                {
                    var previousValue = _aspnet_PersonalizationPerUser1 as FixupCollection<aspnetPersonalizationPerUser>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= Fixupaspnet_PersonalizationPerUser1;
                    }
                    _aspnet_PersonalizationPerUser1 = value;
                    var newValue = value as FixupCollection<aspnetPersonalizationPerUser>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += Fixupaspnet_PersonalizationPerUser1;
                    }
                }
            }
        }

        /// <summary>
        /// Setter follows the same old-value-then-fixup order as aspnet_Membership. The fixup uses
        /// the profile's aspnet_Users property.
        /// </summary>
        public virtual aspnetProfile aspnet_Profile
        {
            get
            {
                return _aspnet_Profile;
            }
            set
            {
                if (!object.ReferenceEquals(_aspnet_Profile, value))
                {
                    var previousValue = _aspnet_Profile;
                    _aspnet_Profile = value;
                    Fixupaspnet_Profile(previousValue);
                }
            }
        }
    
        /// <summary>
        /// Same as aspnet_Profile, but the link goes through the profile's aspnet_Users1. The same
        /// profile can be linked from both properties.
        /// </summary>
        public virtual aspnetProfile aspnet_Profile1
        {
            get
            {
                return _aspnet_Profile1;
            }
            set
            {
                if (!object.ReferenceEquals(_aspnet_Profile1, value))
                {
                    var previousValue = _aspnet_Profile1;
                    _aspnet_Profile1 = value;
                    Fixupaspnet_Profile1(previousValue);
                }
            }
        }
    
        /// <summary>
        /// Lazily created FixupCollection whose handler points added role entries at this user
        /// through aspnet_Users.
        /// </summary>
        public virtual ICollection<aspnetUsersInRoles> aspnet_UsersInRoles
        {
            get
            {
                if (_aspnet_UsersInRoles == null)
                {
                    var newCollection = new FixupCollection<aspnetUsersInRoles>();
                    newCollection.CollectionChanged += Fixupaspnet_UsersInRoles;
                    _aspnet_UsersInRoles = newCollection;
                }
                return _aspnet_UsersInRoles;
            }
            set
            {
                if (!object.ReferenceEquals(_aspnet_UsersInRoles, value))
                {
                    var previousValue = _aspnet_UsersInRoles as FixupCollection<aspnetUsersInRoles>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= Fixupaspnet_UsersInRoles;
                    }
                    _aspnet_UsersInRoles = value;
                    var newValue = value as FixupCollection<aspnetUsersInRoles>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += Fixupaspnet_UsersInRoles;
                    }
                }
            }
        }
    
        /// <summary>
        /// Second role collection. Its handler writes aspnet_Users1 on items instead of
        /// aspnet_Users.
        /// </summary>
        public virtual ICollection<aspnetUsersInRoles> aspnet_UsersInRoles1
        {
            get
            {
                if (_aspnet_UsersInRoles1 == null)
                {
                    var newCollection = new FixupCollection<aspnetUsersInRoles>();
                    newCollection.CollectionChanged += Fixupaspnet_UsersInRoles1;
                    _aspnet_UsersInRoles1 = newCollection;
                }
                return _aspnet_UsersInRoles1;
            }
            set
            {
                if (!object.ReferenceEquals(_aspnet_UsersInRoles1, value))
                {
                    var previousValue = _aspnet_UsersInRoles1 as FixupCollection<aspnetUsersInRoles>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= Fixupaspnet_UsersInRoles1;
                    }
                    _aspnet_UsersInRoles1 = value;
                    var newValue = value as FixupCollection<aspnetUsersInRoles>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += Fixupaspnet_UsersInRoles1;
                    }
                }
            }
        }

        #endregion

        #region Association Fixup
    
        /// <summary>
        /// Called after _aspnet_Membership has changed. The old membership is released first, and
        /// then the new one is linked back to this user.
        /// </summary>
        private void Fixupaspnet_Membership(aspnetMembership previousValue)
        {
            // The old membership is cleared only if it still points at this user. If it has
            // already been linked to another user, that link is left alone.
            if (previousValue != null && object.ReferenceEquals(previousValue.aspnet_Users, this))
            {
                previousValue.aspnet_Users = null;
            }

            // Assigning the back-reference calls the membership's aspnet_Users setter, which calls
            // its own fixup. That fixup finds this.aspnet_Membership already equal to it and
            // stops. It also copies this user's UserId onto the membership.
            if (aspnet_Membership != null)
            {
                aspnet_Membership.aspnet_Users = this;
            }
        }
    
        private void Fixupaspnet_Profile(aspnetProfile previousValue)
        {
            if (previousValue != null && object.ReferenceEquals(previousValue.aspnet_Users, this))
            {
                previousValue.aspnet_Users = null;
            }

            if (aspnet_Profile != null)
            {
                aspnet_Profile.aspnet_Users = this;
            }
        }
    
        /// <summary>
        /// Mirror of Fixupaspnet_Profile for the second link, using aspnet_Users1 on both the old
        /// and the new profile.
        /// </summary>
        private void Fixupaspnet_Profile1(aspnetProfile previousValue)
        {
            if (previousValue != null && object.ReferenceEquals(previousValue.aspnet_Users1, this))
            {
                previousValue.aspnet_Users1 = null;
            }

            if (aspnet_Profile1 != null)
            {
                aspnet_Profile1.aspnet_Users1 = this;
            }
        }
    
        /// <summary>
        /// Handles CollectionChanged from the lazily created or assigned FixupCollection. It reads
        /// NewItems and OldItems, so any action that fills either list is handled.
        /// </summary>
        private void Fixupaspnet_PersonalizationPerUser(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                // Added items are pointed at this user with no check, so an item that belonged to
                // another user is moved here by its own setter.
                foreach (aspnetPersonalizationPerUser item in e.NewItems)
                {
                    item.aspnet_Users = this;
                }
            }

            // New items are processed before old ones. If an event lists the same item in both,
            // the removal pass then clears the link that was just set.
            if (e.OldItems != null)
            {
                foreach (aspnetPersonalizationPerUser item in e.OldItems)
                {
                    // An item removed from this collection but already pointed at another user
                    // keeps that other link. Only links to this user are cleared.
                    if (object.ReferenceEquals(item.aspnet_Users, this))
                    {
                        item.aspnet_Users = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Same add and remove logic as Fixupaspnet_PersonalizationPerUser, applied to the
        /// aspnet_Users1 property of the items.
        /// </summary>
        private void Fixupaspnet_PersonalizationPerUser1(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (aspnetPersonalizationPerUser item in e.NewItems)
                {
                    item.aspnet_Users1 = this;
                }
            }

            if (e.OldItems != null)
            {
                foreach (aspnetPersonalizationPerUser item in e.OldItems)
                {
                    if (object.ReferenceEquals(item.aspnet_Users1, this))
                    {
                        item.aspnet_Users1 = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Keeps each role entry's aspnet_Users in step with membership in this collection. Added
        /// entries are pointed here, and removed entries are cleared only if they still point here.
        /// </summary>
        private void Fixupaspnet_UsersInRoles(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (aspnetUsersInRoles item in e.NewItems)
                {
                    item.aspnet_Users = this;
                }
            }

            if (e.OldItems != null)
            {
                foreach (aspnetUsersInRoles item in e.OldItems)
                {
                    if (object.ReferenceEquals(item.aspnet_Users, this))
                    {
                        item.aspnet_Users = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Same logic for the second role collection, using each entry's aspnet_Users1 property.
        /// </summary>
        private void Fixupaspnet_UsersInRoles1(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (aspnetUsersInRoles item in e.NewItems)
                {
                    item.aspnet_Users1 = this;
                }
            }

            if (e.OldItems != null)
            {
                foreach (aspnetUsersInRoles item in e.OldItems)
                {
                    if (object.ReferenceEquals(item.aspnet_Users1, this))
                    {
                        item.aspnet_Users1 = null;
                    }
                }
            }
        }
    
        #endregion

    }
    
    /// <summary>
    /// Membership entity tied one-to-one to an aspnetUsers through both aspnet_Users and a matching
    /// UserId, with a collection of AppUser items that point back through aspnet_Membership.
    /// </summary>
    public class aspnetMembership
    {
        /// <summary>
        /// This id and _aspnet_Users are kept in agreement: the UserId setter drops a user whose id
        /// differs, and linking a user copies that user's id here.
        /// </summary>
        private Guid _userId;
        private aspnetUsers _aspnet_Users;
        private ICollection<AppUser> _appUsers;
        private Guid _applicationId;
        private String _password;
        private Int32 _passwordFormat;
        private String _passwordSalt;
        private String _mobilePIN;
        private String _email;
        private String _loweredEmail;
        private String _passwordQuestion;
        private String _passwordAnswer;
        private Boolean _isApproved;
        private Boolean _isLockedOut;
        private DateTime _createDate;
        private DateTime _lastLoginDate;
        private DateTime _lastPasswordChangedDate;
        private DateTime _lastLockoutDate;
        private Int32 _failedPasswordAttemptCount;
        private DateTime _failedPasswordAttemptWindowStart;
        private Int32 _failedPasswordAnswerAttemptCount;
        private DateTime _failedPasswordAnswerAttemptWindowStart;
        private String _comment;

        #region Primitive Properties
    
        public virtual Guid ApplicationId
        {
            get { return   _applicationId ; }
            set { _applicationId = value; }
        }
        
        public virtual Guid UserId
        {
            get
            {
                return   _userId ;
            }
            set
            {
                // Setting the same id is a no-op, so the linked user is not checked again.
                if (_userId != value)
                {
                    // Example: linked to a user with UserId A, setting UserId to B sets
                    // aspnet_Users to null. That fixup clears the user's aspnet_Membership if it
                    // points here, and then B is stored. Setting A again leaves the link in place.
                    if (aspnet_Users != null && aspnet_Users.UserId != value)
                    {
                        aspnet_Users = null;
                    }
                    // The id is stored after any unlinking. The unlink therefore runs while
                    // _userId still holds the old value, and it does not read this id.
                    _userId = value;
                }
            }
        }
        
        public virtual String Password
        {
            get { return   _password ; }
            set { _password = value; }
        }
        
        public virtual Int32 PasswordFormat
        {
            get { return   _passwordFormat ; }
            set { _passwordFormat = value; }
        }
        
        public virtual String PasswordSalt
        {
            get { return   _passwordSalt ; }
            set { _passwordSalt = value; }
        }
        
        public virtual String MobilePIN
        {
            get { return   _mobilePIN ; }
            set { _mobilePIN = value; }
        }
        
        public virtual String Email
        {
            get { return   _email ; }
            set { _email = value; }
        }
        
        public virtual String LoweredEmail
        {
            get { return   _loweredEmail ; }
            set { _loweredEmail = value; }
        }
        
        public virtual String PasswordQuestion
        {
            get { return   _passwordQuestion ; }
            set { _passwordQuestion = value; }
        }
        
        public virtual String PasswordAnswer
        {
            get { return   _passwordAnswer ; }
            set { _passwordAnswer = value; }
        }
        
        public virtual Boolean IsApproved
        {
            get { return   _isApproved ; }
            set { _isApproved = value; }
        }
        
        public virtual Boolean IsLockedOut
        {
            get { return   _isLockedOut ; }
            set { _isLockedOut = value; }
        }
        
        public virtual DateTime CreateDate
        {
            get { return   _createDate ; }
            set { _createDate = value; }
        }
        
        public virtual DateTime LastLoginDate
        {
            get { return   _lastLoginDate ; }
            set { _lastLoginDate = value; }
        }
        
        public virtual DateTime LastPasswordChangedDate
        {
            get { return   _lastPasswordChangedDate ; }
            set { _lastPasswordChangedDate = value; }
        }
        
        public virtual DateTime LastLockoutDate
        {
            get { return   _lastLockoutDate ; }
            set { _lastLockoutDate = value; }
        }
        
        public virtual Int32 FailedPasswordAttemptCount
        {
            get { return   _failedPasswordAttemptCount ; }
            set { _failedPasswordAttemptCount = value; }
        }
        
        public virtual DateTime FailedPasswordAttemptWindowStart
        {
            get { return   _failedPasswordAttemptWindowStart ; }
            set { _failedPasswordAttemptWindowStart = value; }
        }
        
        public virtual Int32 FailedPasswordAnswerAttemptCount
        {
            get { return   _failedPasswordAnswerAttemptCount ; }
            set { _failedPasswordAnswerAttemptCount = value; }
        }
        
        public virtual DateTime FailedPasswordAnswerAttemptWindowStart
        {
            get { return   _failedPasswordAnswerAttemptWindowStart ; }
            set { _failedPasswordAnswerAttemptWindowStart = value; }
        }
        
        public virtual String Comment
        {
            get { return   _comment ; }
            set { _comment = value; }
        }

        #endregion


        #region Navigation Properties
    
        /// <summary>
        /// Setter uses the same reference check as aspnetUsers.aspnet_Membership. That check is
        /// what ends the mutual calls between the two fixup methods.
        /// </summary>
        public virtual aspnetUsers aspnet_Users
        {
            get
            {
                return _aspnet_Users;
            }
            set
            {
                if (!object.ReferenceEquals(_aspnet_Users, value))
                {
                    var previousValue = _aspnet_Users;
                    _aspnet_Users = value;
                    // The fixup reads the new user from the property and releases the old one
                    // passed in. It may also overwrite UserId.
                    Fixupaspnet_Users(previousValue);
                }
            }
        }
    
        /// <summary>
        /// Lazily created FixupCollection of AppUser. Its handler makes each added AppUser point
        /// here through aspnet_Membership.
        /// </summary>
        public virtual ICollection<AppUser> AppUsers
        {
            get
            {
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
                if (!object.ReferenceEquals(_appUsers, value))
                {
                    // The handler is detached from a replaced collection so its later edits no
                    // longer touch back-references. A non-FixupCollection value is stored without
                    // any handler.
                    var previousValue = _appUsers as FixupCollection<AppUser>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupAppUsers;
                    }
                    _appUsers = value;
                    var newValue = value as FixupCollection<AppUser>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupAppUsers;
                    }
                }
            }
        }

        #endregion

        #region Association Fixup
    
        /// <summary>
        /// Runs after _aspnet_Users has changed. It unlinks the old user, links the new one and
        /// then aligns UserId.
        /// </summary>
        private void Fixupaspnet_Users(aspnetUsers previousValue)
        {
            // The old user's membership is cleared only if it still points at this membership, so
            // a user that has already moved on is left alone.
            if (previousValue != null && object.ReferenceEquals(previousValue.aspnet_Membership, this))
            {
                previousValue.aspnet_Membership = null;
            }

            if (aspnet_Users != null)
            {
                // Calls the user's aspnet_Membership setter. Its fixup assigns this user back
                // here, and the reference check in this setter ends the exchange.
                aspnet_Users.aspnet_Membership = this;
                // The id is copied from the user after linking. The UserId setter then sees
                // aspnet_Users.UserId equal to the new value and keeps the link. Example: a
                // membership with UserId A linked to a user with UserId C ends up with UserId C.
                if (UserId != aspnet_Users.UserId)
                {
                    UserId = aspnet_Users.UserId;
                }
            }
        }
    
        /// <summary>
        /// Handles CollectionChanged on the AppUsers FixupCollection, setting or clearing each
        /// AppUser's aspnet_Membership.
        /// </summary>
        private void FixupAppUsers(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (AppUser item in e.NewItems)
                {
                    // Added AppUsers are pointed here without checking their previous membership.
                    item.aspnet_Membership = this;
                }
            }

            if (e.OldItems != null)
            {
                foreach (AppUser item in e.OldItems)
                {
                    // A removed AppUser is cleared only if it still points at this membership,
                    // which keeps a link it has since gained to another membership.
                    if (object.ReferenceEquals(item.aspnet_Membership, this))
                    {
                        item.aspnet_Membership = null;
                    }
                }
            }
        }
    
        #endregion

    }
}

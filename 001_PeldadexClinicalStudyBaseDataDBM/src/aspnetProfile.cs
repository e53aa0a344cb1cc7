/*
 * Holds one profile record keyed by a user id and linked to that user through two references,
 * aspnet_Users and aspnet_Users1, both of type aspnetUsers. Each reference is paired with a back
 * reference on the user, aspnet_Profile and aspnet_Profile1. Assigning either reference points the
 * user's matching back reference at this profile, clears it on the previous user, and copies the
 * user's UserId. Both references share the single UserId key.
 */
using System;

namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    public class aspnetProfile
    {
        #region Primitive Properties
    
        public virtual System.Guid UserId
        {
            get { return _userId; }
            set
            {
                // Changing UserId drops whichever reference belongs to a different user. Example:
                // aspnet_Users has id A, and aspnet_Users1 is set to a user with id B.
                // Fixupaspnet_Users1 writes B here, so aspnet_Users is cleared. Fixupaspnet_Users
                // then clears that user's aspnet_Profile if it pointed at this profile.
                if (_userId != value)
                {
                    if (aspnet_Users != null && aspnet_Users.UserId != value)
                    {
                        aspnet_Users = null;
                    }
                    if (aspnet_Users1 != null && aspnet_Users1.UserId != value)
                    {
                        aspnet_Users1 = null;
                    }
                    _userId = value;
                }
            }
        }
        private System.Guid _userId;
    
        public virtual string PropertyNames {get; set;}
    
        public virtual string PropertyValuesString {get; set;}
    
        public virtual byte[] PropertyValuesBinary {get; set;}
    
        public virtual System.DateTime LastUpdatedDate {get; set;}

        #endregion

        #region Navigation Properties
    
        public virtual aspnetUsers aspnet_Users
        {
            get { return _aspnet_Users; }
            set
            {
                if (!ReferenceEquals(_aspnet_Users, value))
                {
                    var previousValue = _aspnet_Users;
                    _aspnet_Users = value;
                    Fixupaspnet_Users(previousValue);
                }
            }
        }
        private aspnetUsers _aspnet_Users;
    
        public virtual aspnetUsers aspnet_Users1
        {
            get { return _aspnet_Users1; }
            set
            {
                if (!ReferenceEquals(_aspnet_Users1, value))
                {
                    var previousValue = _aspnet_Users1;
                    _aspnet_Users1 = value;
                    Fixupaspnet_Users1(previousValue);
                }
            }
        }
        private aspnetUsers _aspnet_Users1;

        #endregion

        #region Association Fixup
    
        private void Fixupaspnet_Users(aspnetUsers previousValue)
        {
            // The previous user's back reference is cleared only while it still points at this
            // profile.
            if (previousValue != null && ReferenceEquals(previousValue.aspnet_Profile, this))
            {
                previousValue.aspnet_Profile = null;
            }
    
            if (aspnet_Users != null)
            {
                // The back reference is overwritten without checking what it held before, and
                // UserId is then synced to this user's id.
                aspnet_Users.aspnet_Profile = this;
                if (UserId != aspnet_Users.UserId)
                {
                    UserId = aspnet_Users.UserId;
                }
            }
        }
    
        private void Fixupaspnet_Users1(aspnetUsers previousValue)
        {
            if (previousValue != null && ReferenceEquals(previousValue.aspnet_Profile1, this))
            {
                previousValue.aspnet_Profile1 = null;
            }
    
            if (aspnet_Users1 != null)
            {
                aspnet_Users1.aspnet_Profile1 = this;
                if (UserId != aspnet_Users1.UserId)
                {
                    UserId = aspnet_Users1.UserId;
                }
            }
        }

        #endregion

    }
}

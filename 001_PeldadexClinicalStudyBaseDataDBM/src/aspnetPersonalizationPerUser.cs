/*
 * Holds a per-user settings record: raw page settings bytes, a path id, and one nullable UserId
 * shared by two user references, aspnet_Users and aspnet_Users1. Each reference has its own fixup,
 * which moves this record between that user's matching collection and copies the user's id into
 * UserId. When a reference is cleared directly, its fixup also nulls UserId. The UserId setter
 * marks itself with _settingFK so that references it clears do not null the key it is about to
 * store.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    public class aspnetPersonalizationPerUser
    {
        public virtual System.Guid Id { get; set; }
        public virtual Nullable<System.Guid> PathId { get; set; }
        private Nullable<System.Guid> _userId;
        public virtual Nullable<System.Guid> UserId
        {
            get { return _userId; }

            set
            {
                try
                {
                    // Set before anything changes so that fixups run by clearing a reference below
                    // skip their UserId = null step; finally resets it even if a fixup throws.
                    _settingFK = true;

                    if (_userId != value)
                    {
                        // Because both references share UserId, a new value clears each one whose
                        // user id differs, not just one.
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
                finally
                {
                    _settingFK = false;
                }
            }

        }
        /// <summary>
        /// True only while the UserId setter runs; read by both fixups.
        /// </summary>
        private bool _settingFK = false;

        public virtual byte[] PageSettings { get; set; }
        public virtual System.DateTime LastUpdatedDate { get; set; }
        private aspnetUsers _aspnet_Users;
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

        private aspnetUsers _aspnet_Users1;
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

        private void Fixupaspnet_Users(aspnetUsers previousValue)
        {
            if (previousValue != null && previousValue.aspnet_PersonalizationPerUser.Contains(this))
            {
                previousValue.aspnet_PersonalizationPerUser.Remove(this);
            }

            if (aspnet_Users != null)
            {
                if (!aspnet_Users.aspnet_PersonalizationPerUser.Contains(this))
                {
                    aspnet_Users.aspnet_PersonalizationPerUser.Add(this);
                }
                // For example, assigning a user with id A writes UserId = A; with _settingFK true,
                // that setter clears aspnet_Users1 if it holds another id, and its fixup then
                // leaves UserId as A.
                if (UserId != aspnet_Users.UserId)
                {
                    UserId = aspnet_Users.UserId;
                }
            }
            else if (!_settingFK)
            {
                // Clearing aspnet_Users directly sets UserId to null. Since both references share
                // the key, this also clears aspnet_Users1 when it holds a user.
                UserId = null;
            }
        }

        /// <summary>
        /// Same as Fixupaspnet_Users for the second reference and each user's
        /// aspnet_PersonalizationPerUser1 collection.
        /// </summary>
        private void Fixupaspnet_Users1(aspnetUsers previousValue)
        {
            if (previousValue != null && previousValue.aspnet_PersonalizationPerUser1.Contains(this))
            {
                previousValue.aspnet_PersonalizationPerUser1.Remove(this);
            }

            if (aspnet_Users1 != null)
            {
                if (!aspnet_Users1.aspnet_PersonalizationPerUser1.Contains(this))
                {
                    aspnet_Users1.aspnet_PersonalizationPerUser1.Add(this);
                }
                if (UserId != aspnet_Users1.UserId)
                {
                    UserId = aspnet_Users1.UserId;
                }
            }
            else if (!_settingFK)
            {
                UserId = null;
            }
        }

    }
}

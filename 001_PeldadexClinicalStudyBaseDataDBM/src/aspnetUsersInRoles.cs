/*
 * Links a user to a role through Guid keys. Each key is backed by two navigation properties,
 * aspnet_Users and aspnet_Users1 for the user and aspnet_Roles and aspnet_Roles1 for the role, and
 * each navigation belongs to its own collection on the parent (aspnet_UsersInRoles or
 * aspnet_UsersInRoles1). Setting a navigation adds this row to that navigation's collection and
 * copies the parent's id into the shared key. Setting a key clears whichever of its two
 * navigations holds a different id. Neither fixup clears a key when its navigation is set to null.
 */
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    using System;
    using System.Data.Objects;
    using System.Data.EntityClient;

    public class aspnetUsersInRoles
    {
        #region Primitive Properties
    
        private System.Guid _userId;
        public virtual System.Guid UserId
        {
            get { return _userId; }
            set
            {
                // A new UserId is checked against both user navigations, and each one whose UserId
                // differs is cleared and loses this row from its collection. A navigation whose id
                // already matches is kept.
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
    
        private System.Guid _roleId;
        public virtual System.Guid RoleId
        {
            get { return _roleId; }
            set
            {
                // Same rule for roles: aspnet_Roles and aspnet_Roles1 are cleared independently
                // when their RoleId differs from the new value.
                if (_roleId != value)
                {
                    if (aspnet_Roles != null && aspnet_Roles.RoleId != value)
                    {
                        aspnet_Roles = null;
                    }
                    if (aspnet_Roles1 != null && aspnet_Roles1.RoleId != value)
                    {
                        aspnet_Roles1 = null;
                    }
                    _roleId = value;
                }
            }
        }
    
    
        #endregion
        #region Navigation Properties
    
        private aspnetUsers _aspnet_Users;
        public virtual aspnetUsers aspnet_Users
        {
            get
            {
                return _aspnet_Users;
            }
            set
            {
                // Assigning the user that is already set does nothing, so no collection is
                // touched.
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
            get
            {
                return _aspnet_Users1;
            }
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

        private aspnetRoles _aspnet_Roles;
        public virtual aspnetRoles aspnet_Roles
        {
            get
            {
                return _aspnet_Roles;
            }
            set
            {
                if (!ReferenceEquals(_aspnet_Roles, value))
                {
                    var previousValue = _aspnet_Roles;
                    _aspnet_Roles = value;
                    Fixupaspnet_Roles(previousValue);
                }
            }
        }

        private aspnetRoles _aspnet_Roles1;
        public virtual aspnetRoles aspnet_Roles1
        {
            get
            {
                return _aspnet_Roles1;
            }
            set
            {
                if (!ReferenceEquals(_aspnet_Roles1, value))
                {
                    var previousValue = _aspnet_Roles1;
                    _aspnet_Roles1 = value;
                    Fixupaspnet_Roles1(previousValue);
                }
            }
        }

        #endregion
        #region Association Fixup
    
        /// <summary>
        /// Works only with the aspnet_UsersInRoles collection; aspnet_Users1 uses
        /// aspnet_UsersInRoles1 instead. Membership is checked before adding, so a repeated fixup
        /// leaves one entry.
        /// </summary>
        private void Fixupaspnet_Users(aspnetUsers previousValue)
        {
            if (previousValue != null && previousValue.aspnet_UsersInRoles.Contains(this))
            {
                previousValue.aspnet_UsersInRoles.Remove(this);
            }
    
            if (aspnet_Users != null)
            {
                if (!aspnet_Users.aspnet_UsersInRoles.Contains(this))
                {
                    aspnet_Users.aspnet_UsersInRoles.Add(this);
                }
                // Because both user navigations share UserId, assigning one can drop the other.
                // For example, if aspnet_Users1 is user A and aspnet_Users is then set to user B,
                // copying B's id here runs the UserId setter. That setter clears aspnet_Users1 and
                // takes this row out of A's aspnet_UsersInRoles1.
                if (UserId != aspnet_Users.UserId)
                {
                    UserId = aspnet_Users.UserId;
                }
            }
        }
    
        /// <summary>
        /// The same as Fixupaspnet_Users, but for the second user association and its
        /// aspnet_UsersInRoles1 collection.
        /// </summary>
        private void Fixupaspnet_Users1(aspnetUsers previousValue)
        {
            if (previousValue != null && previousValue.aspnet_UsersInRoles1.Contains(this))
            {
                previousValue.aspnet_UsersInRoles1.Remove(this);
            }
    
            if (aspnet_Users1 != null)
            {
                if (!aspnet_Users1.aspnet_UsersInRoles1.Contains(this))
                {
                    aspnet_Users1.aspnet_UsersInRoles1.Add(this);
                }
                if (UserId != aspnet_Users1.UserId)
                {
                    UserId = aspnet_Users1.UserId;
                }
            }
        }
    
        /// <summary>
        /// Role side of the first association. It keeps aspnet_UsersInRoles on the old and new role
        /// in step and copies RoleId, which can clear aspnet_Roles1 if that role's id differs.
        /// </summary>
        private void Fixupaspnet_Roles(aspnetRoles previousValue)
        {
            if (previousValue != null && previousValue.aspnet_UsersInRoles.Contains(this))
            {
                previousValue.aspnet_UsersInRoles.Remove(this);
            }
    
            if (aspnet_Roles != null)
            {
                if (!aspnet_Roles.aspnet_UsersInRoles.Contains(this))
                {
                    aspnet_Roles.aspnet_UsersInRoles.Add(this);
                }
                if (RoleId != aspnet_Roles.RoleId)
                {
                    RoleId = aspnet_Roles.RoleId;
                }
            }
        }
    
        /// <summary>
        /// Second role association, kept in step through aspnet_UsersInRoles1. Setting
        /// aspnet_Roles1 to null removes this row from the old role's collection and keeps RoleId.
        /// </summary>
        private void Fixupaspnet_Roles1(aspnetRoles previousValue)
        {
            if (previousValue != null && previousValue.aspnet_UsersInRoles1.Contains(this))
            {
                previousValue.aspnet_UsersInRoles1.Remove(this);
            }
    
            if (aspnet_Roles1 != null)
            {
                if (!aspnet_Roles1.aspnet_UsersInRoles1.Contains(this))
                {
                    aspnet_Roles1.aspnet_UsersInRoles1.Add(this);
                }
                if (RoleId != aspnet_Roles1.RoleId)
                {
                    RoleId = aspnet_Roles1.RoleId;
                }
            }
        }

        #endregion
    }
}

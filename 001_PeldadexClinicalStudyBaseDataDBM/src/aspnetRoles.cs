/*
 * Represents a role with application and role identifiers, a name, a lowered-name field and a
 * description, and keeps two separate collections of aspnetUsersInRoles links. Each collection has
 * its own change handler tied to a different back-reference. Items in aspnet_UsersInRoles get
 * aspnet_Roles set, and items in aspnet_UsersInRoles1 get aspnet_Roles1 set. The handler of one
 * collection does not touch the other reference.
 */
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    
    public class aspnetRoles
    {
		#region Primitive Properties
	
		public virtual System.Guid ApplicationId
        {
            get;
            set;
        }
    
		public virtual System.Guid RoleId
        {
            get;
            set;
        }
    
		public virtual string RoleName
        {
            get;
            set;
        }
    
		public virtual string LoweredRoleName
        {
            get;
            set;
        }
    
		public virtual string Description
        {
            get;
            set;
        }

		#endregion

		#region Navigation Properties
	
		public virtual ICollection<aspnetUsersInRoles> aspnet_UsersInRoles
		{
		    get
		    {
		        // The collection is built on first read with Fixupaspnet_UsersInRoles attached, so
		        // later adds and removes update aspnet_Roles on each link.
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
		        // The subscription moves from the old collection to the new one, so the discarded
		        // collection stops changing links; a value that is not a FixupCollection is kept
		        // without a handler.
		        if (!ReferenceEquals(_aspnet_UsersInRoles, value))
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
        private ICollection<aspnetUsersInRoles> _aspnet_UsersInRoles;

        private void Fixupaspnet_UsersInRoles(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
			{
			    foreach (aspnetUsersInRoles item in e.NewItems)
			    {
	                item.aspnet_Roles = this;
		        }
			}

            if (e.OldItems != null)
			{
			    foreach (aspnetUsersInRoles item in e.OldItems)
			    {
                    // A removed link is cleared only while aspnet_Roles still refers to this role,
                    // so a link already reassigned elsewhere keeps its new role.
                    if (ReferenceEquals(item.aspnet_Roles, this))
                    {
                        item.aspnet_Roles = null;
                    }
		        }
			}
        }
	
		public virtual ICollection<aspnetUsersInRoles> aspnet_UsersInRoles1
		{
		    get
		    {
		        // This mirrors aspnet_UsersInRoles but drives aspnet_Roles1, so a link placed in
		        // both collections of the same role ends up with both references pointing here.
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
		        if (!ReferenceEquals(_aspnet_UsersInRoles1, value))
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
        private ICollection<aspnetUsersInRoles> _aspnet_UsersInRoles1;

        private void Fixupaspnet_UsersInRoles1(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
			{
			    foreach (aspnetUsersInRoles item in e.NewItems)
			    {
	                item.aspnet_Roles1 = this;
		        }
			}

            if (e.OldItems != null)
			{
			    foreach (aspnetUsersInRoles item in e.OldItems)
			    {
                    // Removing a link from this collection clears only aspnet_Roles1; aspnet_Roles
                    // is left unchanged even when it also points at this role.
                    if (ReferenceEquals(item.aspnet_Roles1, this))
                    {
                        item.aspnet_Roles1 = null;
                    }
		        }
			}
        }

		#endregion

    }
}

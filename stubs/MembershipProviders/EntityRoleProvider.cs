// Stand-in for SQL Server's role provider (see EntityMembershipProvider.cs): roles in the
// aspnet_Roles and aspnet_UsersInRoles tables that the study app's EF model maps.
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Web.Security;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Data.EF;

namespace MembershipProviders
{
    public class EntityRoleProvider : RoleProvider
    {
        public override string[] GetRolesForUser(string username)
        {
            string lowered = username.ToLowerInvariant();
            using (var uow = new SqlUnitOfWork())
                return uow.AspNetUsersInRoles.Where(ur => ur.aspnet_Users.LoweredUserName == lowered)
                    .Select(ur => ur.aspnet_Roles.RoleName).ToArray();
        }

        public override bool IsUserInRole(string username, string roleName)
        {
            return GetRolesForUser(username).Contains(roleName, StringComparer.OrdinalIgnoreCase);
        }

        public override void AddUsersToRoles(string[] usernames, string[] roleNames)
        {
            using (var uow = new SqlUnitOfWork())
            {
                foreach (string username in usernames)
                foreach (string roleName in roleNames)
                    uow.AspNetUsersInRoles.AddObject(new aspnetUsersInRoles { UserId = UserId(uow, username), RoleId = RoleId(uow, roleName) });
                uow.Commit();
            }
        }

        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames)
        {
            using (var uow = new SqlUnitOfWork())
            {
                foreach (string username in usernames)
                foreach (string roleName in roleNames)
                {
                    Guid userId = UserId(uow, username), roleId = RoleId(uow, roleName);
                    // A pair with no link is skipped silently, where SqlRoleProvider throws a
                    // ProviderException for a user who is not in the role.
                    foreach (var link in uow.AspNetUsersInRoles.Where(ur => ur.UserId == userId && ur.RoleId == roleId).ToList())
                        uow.AspNetUsersInRoles.DeleteObject(link);
                }
                uow.Commit();
            }
        }

        static Guid UserId(SqlUnitOfWork uow, string username)
        {
            string lowered = username.ToLowerInvariant();
            return uow.AspNetUsers.Where(u => u.LoweredUserName == lowered).Select(u => u.UserId).Single();
        }

        static Guid RoleId(SqlUnitOfWork uow, string roleName)
        {
            string lowered = roleName.ToLowerInvariant();
            return uow.AspNetRoles.Where(r => r.LoweredRoleName == lowered).Select(r => r.RoleId).Single();
        }

        public override bool RoleExists(string roleName)
        {
            string lowered = roleName.ToLowerInvariant();
            using (var uow = new SqlUnitOfWork())
                return uow.AspNetRoles.Any(r => r.LoweredRoleName == lowered);
        }

        // Not called by the study app.
        public override string ApplicationName { get; set; }
        public override void CreateRole(string roleName) { throw new NotSupportedException(); }
        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole) { throw new NotSupportedException(); }
        public override string[] FindUsersInRole(string roleName, string usernameToMatch) { throw new NotSupportedException(); }
        public override string[] GetAllRoles() { throw new NotSupportedException(); }
        public override string[] GetUsersInRole(string roleName) { throw new NotSupportedException(); }
    }
}

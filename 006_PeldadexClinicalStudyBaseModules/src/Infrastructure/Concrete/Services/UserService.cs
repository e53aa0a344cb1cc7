/*
 * Manages study users as two linked records: an AppUser row reached through the unit of work, and
 * an ASP.NET membership login handled through the Membership and Roles APIs. CreateAppUser saves
 * only the AppUser. UpdateAppUser creates the login when none exists and links the two through
 * UserId. Reads join the AppUser to the membership and users rows by that UserId to fill in name,
 * e-mail and password. A static cache shared by all instances maps user ids to their site's time
 * zone.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Objects;
using System.Linq;
using System.Web.Security;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Data.EF;
using Peldadex.ClinicalStudy.Base.Modules.Common;
using Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Security;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Security;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using Peldadex.ClinicalStudy.Base.Modules.Models.User;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services
{
  public class UserService
    : IUserService
  {
    /// <summary>
    /// Every query in the class runs on this unit of work, one per service instance, so each
    /// method's changes are saved by its own Commit.
    /// </summary>
    private readonly SqlUnitOfWork _unitOfWork;

    public UserService()
    {
      _unitOfWork = new SqlUnitOfWork();

      MembershipService = new AccountMembershipService();
    }

    private IMembershipService MembershipService { get; set; }

    /// <summary>
    /// Maps appUserId to its site's time zone and is shared by all instances; it is guarded by the
    /// lock in GetUserTimeZoneInfo, and nothing in this class removes entries, so a cached user
    /// keeps the zone found first.
    /// </summary>
    static readonly Dictionary<int, TimeZoneInfo> UserTimezones = new Dictionary
      <int, TimeZoneInfo>(); 

    private static AppUserModel ToModel(AppUser user)
    {
      return user.ToAppUserModel();
    }

    #region IUserService Members

    public virtual IUnitOfWork UnitOfWork
    {
      get { return _unitOfWork; }
    }

    public virtual AppUserModel CreateAppUser(
      AppUserModel appUserModel)
    {         
      var appUser = appUserModel.ToAppUser();
      // A SiteId with no matching site leaves Site null instead of failing.
      appUser.Site = UnitOfWork.Sites.Where(
        s => s.SiteId == appUserModel.SiteId).FirstOrDefault(); 

      UnitOfWork.AppUsers.AddObject(appUser);
      UnitOfWork.Commit();
      // The login's e-mail is not stored on AppUser; it is handed back for the update that links them.
      var created = appUser.ToAppUserModel();
      created.Email = appUserModel.Email;
      return created;
    }

    public virtual void DeleteAppUser(int appUserId)
    {
      var user = UnitOfWork.AppUsers.Where(u => u.AppUserId == appUserId).FirstOrDefault();

      if (user != null)
      {
        // Role links, membership row and users row are removed before the AppUser so the login
        // leaves no orphaned rows; all of it is saved by the single Commit below.
        // The users row is found first: deleting the membership row clears user.UserId.
        var aspNetUsers = UnitOfWork.AspNetUsers.Where(nu => nu.UserId == user.UserId).FirstOrDefault();
        foreach (var appUsersInRole in UnitOfWork.AspNetUsersInRoles.Where(uir => uir.UserId == user.UserId).ToList())
          UnitOfWork.AspNetUsersInRoles.DeleteObject(appUsersInRole);

        var appMembership = UnitOfWork.AspNetMembership.Where(mem => mem.UserId == user.UserId).FirstOrDefault();
        if (appMembership != null) UnitOfWork.AspNetMembership.DeleteObject(appMembership);

        if (aspNetUsers != null) UnitOfWork.AspNetUsers.DeleteObject(aspNetUsers);
        UnitOfWork.AppUsers.DeleteObject(user);
      }

      UnitOfWork.Commit();
    }

    public virtual ICollection<AppUserModel> GetAllUsers(int statusId)
    {
      // Only users with this Status are returned, ordered by SortOrder; ToList runs the query
      // first, so ToAppUserModel runs in memory.
      var users = UnitOfWork.AppUsers.Where(u => u.Status == statusId).OrderBy(au => au.SortOrder).ToList();
      return users.Select(user => user.ToAppUserModel()).ToList();
    }

    public virtual void SetAppUserStatus(int appUserId, int statusId)
    {
      // Single throws when no AppUser has this id, so an unknown id fails instead of being
      // ignored.
      var appUser = UnitOfWork.AppUsers.Where(au => au.AppUserId == appUserId).Single();
      appUser.Status = statusId;
      UnitOfWork.Commit();
    }

    public virtual void AddToRole(int appUserId, int roleId)
    {
      // The Roles API works with names, so the user is resolved to its login name through GetUser
      // and the role id to its name through RoleName.
      Roles.AddUserToRole(GetUser(appUserId).UserName, RoleName(roleId));
    }

    public virtual void RemoveFromRole(int appUserId, int roleId)
    {
      Roles.RemoveUserFromRole(GetUser(appUserId).UserName, RoleName(roleId));
    }

    private static string RoleName(int roleId)
    {
      // Entries are matched on their string Value, so roleId 3 looks for Value "3"; Single throws
      // if no entry or more than one entry has it.
      return Lookups.UtilLookup.RoleListLookup.Single(r => r.Value == roleId.ToString()).Text;
    }

    public virtual AppUserModel FindUserByEmail(string email)
    {
      // Matches on the e-mail in the membership row; GetUser then reloads the user so the name,
      // e-mail and password are filled in.
      var appUser = UnitOfWork.AppUsers.Where(au => au.aspnet_Membership.Email == email).FirstOrDefault();
      return appUser == null ? null : GetUser(appUser.AppUserId);
    }

    public virtual void ResetPassword(int appUserId)
    {
      // Finds the login by name and has the membership provider reset its password.
      Membership.GetUser(GetUser(appUserId).UserName).ResetPassword();
    }

    public virtual AppUserModel FindUserByName(string userName)
    {
      // Unlike FindUserByEmail, the model comes straight from ToAppUserModel, without the name,
      // e-mail and password lookups that GetUser adds.
      var appUser = UnitOfWork.AppUsers.Where(au => au.aspnet_Membership.aspnet_Users.UserName == userName).FirstOrDefault();
      return appUser.ToAppUserModel();
    }

    public virtual ICollection<AppUserModel> GetAllUsers()
    {
      // Site and membership are loaded in the same query as the users; there is no status filter,
      // and the users are ordered by SortOrder.
      var users = UnitOfWork.AppUsers.Include("Site").Include("aspnet_Membership").
        OrderBy(au => au.SortOrder).
         ToList();

      return users.Select(user => user.ToAppUserModel()).ToList();
    } 

    public virtual ICollection<AppUserModel> GetSiteUsers(int siteId)
    {
      // Users of the site come back in store order, with no status filter.
      var users = UnitOfWork.AppUsers.Where(u => u.SiteId == siteId).ToList();
      return users.Select(user => user.ToAppUserModel()).ToList();
    } 

    public virtual AppUserModel GetUser(int appUserId)
    {
      // An unknown id gives null; otherwise the model is completed from the membership and users
      // rows that share its UserId.
      var stored = UnitOfWork.AppUsers.Where(au => au.AppUserId == appUserId).FirstOrDefault();
      if (stored == null) return null;
      var model = stored.ToAppUserModel();
      
      var membership = UnitOfWork.AspNetMembership.Where(mem => mem.UserId == model.UserId).FirstOrDefault();
      var appUser = UnitOfWork.AspNetUsers.Where(u => u.UserId == model.UserId).FirstOrDefault();  

      // A missing users or membership row leaves UserName, Email and Password as ToAppUserModel
      // set them.
      if(appUser != null)
      { 
        model.UserName = appUser.UserName;
      }

      if (membership != null)
      {
        model.Email = membership.Email;
        model.Password = membership.Password;
      }

      return model;
    }

    public virtual AppUserModel GetUser(Guid appUserGuid)
    {
      // Same lookup as the int overload, but keyed by the membership UserId Guid instead of
      // AppUserId.
      var stored = UnitOfWork.AppUsers.Where(au => au.UserId == appUserGuid).FirstOrDefault();
      if (stored == null) return null;
      var model = stored.ToAppUserModel();

      var membership = UnitOfWork.AspNetMembership.Where(mem => mem.UserId == model.UserId).FirstOrDefault();
      var appUser = UnitOfWork.AspNetUsers.Where(u => u.UserId == model.UserId).FirstOrDefault();

      if (appUser != null)
      {
        model.UserName = appUser.UserName;
      }

      if (membership != null)
      {
        model.Email = membership.Email;
        model.Password = membership.Password;
      }

      return model;
    }

    public virtual void UpdateAppUser(AppUserModel appUserModel)
    {
      // An AppUser with no membership row has no login yet, so one is created here; otherwise only
      // the e-mail is changed.
      var membership = UnitOfWork.AspNetMembership.Where(mem => mem.UserId == appUserModel.UserId).FirstOrDefault();

      if (membership == null)
      {
        membership = new aspnetMembership();

        // The generated length is the larger of the provider's minimum length and its minimum
        // non-alphanumeric count, so the count never exceeds the length; for example, minimums of
        // 7 and 1 give a 7-character password with at least 1 non-alphanumeric character.
        var password = string.IsNullOrEmpty(appUserModel.Password)
                         ? Membership.GeneratePassword(
                             Math.Max(Membership.MinRequiredPasswordLength, Membership.MinRequiredNonAlphanumericCharacters),
                             Membership.MinRequiredNonAlphanumericCharacters)
                         : appUserModel.Password;

        var createStatus = MembershipService.CreateUser(appUserModel.UserName, password, appUserModel.Email);
        // A name that is taken or rejected must not link the AppUser to no login or to another's.
        if (createStatus != MembershipCreateStatus.Success) throw new MembershipCreateUserException(createStatus);

        var membershipUser = Membership.GetUser(appUserModel.UserName);
        // The provider key is turned into a Guid through its string form and becomes the UserId
        // that links the AppUser to the new login.
        if (membershipUser != null) if (membershipUser.ProviderUserKey != null) membership.UserId = new Guid(membershipUser.ProviderUserKey.ToString());
      }
      else
      {
        membership.Email = appUserModel.Email;
      }
 
      var appUser = UnitOfWork.AppUsers.Where(au => au.AppUserId == appUserModel.AppUserId).FirstOrDefault();
      // CopyFromModel overwrites matching scalar properties. Properties that are null on the model
      // throw inside its catch, so the target keeps its old value. Site and UserId are assigned
      // afterwards, so the site lookup and the membership's UserId win over whatever the copy
      // wrote.
      Util.CopyFromModel(appUserModel, ref appUser);
      appUser.Site = UnitOfWork.Sites.Where(s => s.SiteId == appUserModel.SiteId).FirstOrDefault();
      appUser.UserId = membership.UserId;
       
      UnitOfWork.Commit();
    }
    #endregion

    public TimeZoneInfo GetUserTimeZoneInfo(int appUserId)
    {
      TimeZoneInfo timeZone;
      var siteService = new SiteService();

      // The check and the insert share one lock, so two callers cannot both miss and write the
      // same key; the user and site lookups run while the lock is held.
      lock (UserTimezones)
      {
        if (!UserTimezones.Keys.Contains(appUserId))
        {
          var user = GetUser(appUserId);
          if (user == null)
          {
            // A missing user or site returns null without caching anything, so the next call tries
            // again.
            return null;
          }
          var site =  siteService.GetSite(user.SiteId);
          if (site == null)
          {
            return null;
          }

          // FindSystemTimeZoneById throws for an id the machine does not know, and then nothing is
          // cached.
          timeZone = TimeZoneInfo.FindSystemTimeZoneById(site.TimeZoneId);
          UserTimezones[appUserId] = timeZone;
        }
        else
        {
          timeZone = UserTimezones[appUserId];
        }
      }

      return timeZone;
    }
  }
}

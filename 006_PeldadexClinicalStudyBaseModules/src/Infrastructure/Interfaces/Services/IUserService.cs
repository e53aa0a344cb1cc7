namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services
{
    using System;
    using System.Collections.Generic;
    using System.Data.Objects;
    using System.Linq;
    using Peldadex.ClinicalStudy.Base.Data.EF;
    using Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm;
    using Peldadex.ClinicalStudy.Base.Modules.Models.StudySite;
    using Peldadex.ClinicalStudy.Base.Modules.Models.User;

    /// <summary>
    /// Interface for services
    /// </summary>
    public interface IUserService : IStudyServiceBase
    {
        #region AppUsers
        /// <summary>
        /// Creates the app user.
        /// </summary>
        /// <param name="appUserModel">The app user model.</param>
        /// <returns>app user</returns>
        AppUserModel CreateAppUser(AppUserModel appUserModel);

        /// <summary>
        /// Deletes the app user.
        /// </summary>
        /// <param name="appUserId">The app user id.</param>
        void DeleteAppUser(int appUserId);

        /// <summary>
        /// Gets all users for site.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <returns>app users</returns>
        ICollection<AppUserModel> GetSiteUsers(int siteId);

        /// <summary>
        /// Gets all users.
        /// </summary>
        /// <returns>app users</returns>
        ICollection<AppUserModel> GetAllUsers();

        /// <summary>
        /// Gets all users.
        /// </summary>
        /// <param name="statusId">The status id.</param>
        /// <returns>app users</returns>
        ICollection<AppUserModel> GetAllUsers(int statusId);

        /// <summary>
        /// Gets the user.
        /// </summary>
        /// <param name="appUserId">The app user id.</param>
        /// <returns>app user</returns>
        AppUserModel GetUser(int appUserId);


        /// <summary>
        /// Gets the user.
        /// </summary>
        /// <param name="appUserGuid">The app guid.</param>
        /// <returns>app user</returns>
        AppUserModel GetUser(Guid appUserGuid);

        /// <summary>
        /// Updates the app user.
        /// </summary>
        /// <param name="appUserModel">The app user model.</param>
        void UpdateAppUser(AppUserModel appUserModel);

        /// <summary>
        /// Sets the app user status.
        /// </summary>
        /// <param name="appUserId">The app user id.</param>
        /// <param name="statusId">The status id.</param>
        void SetAppUserStatus(int appUserId, int statusId);

        /// <summary>
        /// Adds the app user to role.
        /// </summary>
        /// <param name="appUserId">The app user id.</param>
        /// <param name="roleId">The role id.</param>
        void AddToRole(int appUserId, int roleId);

        /// <summary>
        /// Removes the app user from role.
        /// </summary>
        /// <param name="appUserId">The app user id.</param>
        /// <param name="roleId">The role id.</param>
        void RemoveFromRole(int appUserId, int roleId);

        /// <summary>
        /// Finds the user by name.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <returns>app user</returns>
        AppUserModel FindUserByName(string userName);


        /// <summary>
        /// Finds the user by email.
        /// </summary>
        /// <param name="email">The email.</param>
        AppUserModel FindUserByEmail(string email);

        /// <summary>
        /// Resets the password.
        /// </summary>
        /// <param name="appUserId">The app user id.</param>
        void ResetPassword(int appUserId);

        /// <summary>
        /// Gets the user time zone info.
        /// </summary>
        /// <param name="appUserId">The app user id.</param>
        TimeZoneInfo GetUserTimeZoneInfo(int appUserId);

        #endregion
    }
}

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services
{
    using System.Collections.Generic;
    using System.Data.Objects;
    using Peldadex.ClinicalStudy.Base.Data.EF;
    using Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm;
    using Peldadex.ClinicalStudy.Base.Modules.Models.StudySite;
    using Peldadex.ClinicalStudy.Base.Modules.Models.User;

    /// <summary>
    /// Interface for services
    /// </summary>
    public interface ISiteService : IStudyServiceBase
    {
        /// <summary>
        /// Creates the site.
        /// </summary>
        /// <param name="siteModel">The site model.</param>
        /// <returns>site</returns>
        SiteModel CreateSite(SiteModel siteModel);

        /// <summary>
        /// Deletes the site.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        void DeleteSite(int siteId);

        /// <summary>
        /// Gets the site.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <returns>site</returns>
        SiteModel GetSite(int siteId);

        /// <summary>
        /// Gets the site code by id.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <returns>site code</returns>
        string GetSiteCodeById(int siteId);

        /// <summary>
        /// Gets the site name by id.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <returns>site name</returns>
        string GetSiteNameById(int siteId);

        /// <summary>
        /// Gets the sites.
        /// </summary>
        /// <returns>sites</returns>
        ICollection<SiteModel> GetSites();

        /// <summary>
        /// Gets the site uses.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <returns>app users</returns>
        ICollection<AppUserModel> GetSiteUsers(int siteId);

        /// <summary>
        /// Updates the site.
        /// </summary>
        /// <param name="siteModel">The site model.</param>
        void UpdateSite(SiteModel siteModel);
    }
}

/*
 * Creates, reads, updates and deletes sites, and lists a site's users, all against one unit of
 * work made in the constructor. Queries go through UnitOfWork.Sites or UnitOfWork.AppUsers,
 * entities are turned into models by extension methods, and each write commits at once.
 */
using System.Collections.Generic;
using System.Linq;

using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Data.EF;
using Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions;
using Peldadex.ClinicalStudy.Base.Modules.Common;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudySite;
using Peldadex.ClinicalStudy.Base.Modules.Models.User;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services
{
    public class SiteService : ISiteService
    {
        #region Private Fields

        private readonly IUnitOfWork _unitOfWork;

        #endregion

        #region Constructor Methods

        public SiteService()
        {
            _unitOfWork = new SqlUnitOfWork();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Virtual so a subclass can supply another unit of work; every method below reads it
        /// through this property rather than the field.
        /// </summary>
        public virtual IUnitOfWork UnitOfWork
        {
            get { return _unitOfWork; }
        }

        #endregion

        public virtual SiteModel CreateSite(SiteModel siteModel)
        {
            var site = siteModel.ToSite();
            UnitOfWork.Sites.AddObject(site);
            UnitOfWork.Commit();
            // Mapped again from the entity after Commit, so the returned model shows the entity's
            // state after saving rather than the caller's input.
            siteModel = site.ToSiteModel();
            return siteModel;
        }

        public virtual SiteModel GetSite(int siteId)
        {
            // Single throws when no site or more than one site has this id, whereas
            // GetSiteCodeById and GetSiteNameById return null for a missing site.
            return UnitOfWork.Sites.Where(s => s.SiteId == siteId).Single().ToSiteModel();
        }

        public virtual string GetSiteCodeById(int siteId)
        {
            var site = UnitOfWork.Sites.Where(s => s.SiteId == siteId).FirstOrDefault();
            if (site != null)
                return site.Code;

            return null;
        }

        public virtual string GetSiteNameById(int siteId)
        {
            var site = UnitOfWork.Sites.Where(s => s.SiteId == siteId).FirstOrDefault();
            if (site != null)
                return site.Name;

            return null;
        }

        public virtual ICollection<SiteModel> GetSites()
        {
            return UnitOfWork.Sites.ToList().ToSiteModelList();
        }

        public virtual ICollection<AppUserModel> GetSiteUsers(int siteId)
        {
            // ToList runs the query first, so ToAppUserModel runs in memory rather than inside the
            // query.
            var users = UnitOfWork.AppUsers.Where(u => u.SiteId == siteId).ToList();
            return users.Select(user => user.ToAppUserModel()).ToList();
        }

        public virtual void UpdateSite(SiteModel siteModel)
        {
            var site = UnitOfWork.Sites.Where(s => s.SiteId == siteModel.SiteId).SingleOrDefault();
            Util.CopyFromModel<SiteModel, Site>(siteModel, ref site);
            UnitOfWork.Commit();
        }

        public virtual void DeleteSite(int siteId)
        {
            // Single makes an unknown id throw before DeleteObject is reached; the delete and its
            // commit both happen in this call.
            var site = UnitOfWork.Sites.Where(s => s.SiteId == siteId).Single();
            UnitOfWork.Sites.DeleteObject(site);
            UnitOfWork.Commit();
        }

    }
}

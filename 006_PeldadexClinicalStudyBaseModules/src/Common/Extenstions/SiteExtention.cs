/*
 * Converts between the Site entity and SiteModel in both directions, one object or a whole
 * collection at a time. Each single conversion creates an empty target and passes both objects to
 * ExtentionBase.To, which fills it in. The list versions run every item through the single
 * conversion.
 */
using System.Collections.Generic;
using System.Linq;
using Peldadex.ClinicalStudy.Base.Data.DBModel;

using Peldadex.ClinicalStudy.Base.Modules.Models.StudySite;

namespace Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions
{
    public static class SiteExtention
    {
        public static SiteModel ToSiteModel(this Site site)
        {
            var dto = new SiteModel();
            To(site, ref dto);
            return dto;
        }

        public static Site ToSite(this SiteModel siteModel)
        {
            var site = new Site();
            To(siteModel, ref site);
            return site;
        }

        public static ICollection<SiteModel> ToSiteModelList(this ICollection<Site> siteList)
        {
            // A null list makes Select throw, and an empty one gives an empty list.
            return siteList.Select((item) => item.ToSiteModel()).ToList();
        }

        public static ICollection<Site> ToSiteList(this ICollection<SiteModel> siteModelList)
        {
            return siteModelList.Select((item) => item.ToSite()).ToList();
        }

        private static void To<TF, T>(TF from, ref T to)
        {
            ExtentionBase.To(from, ref to);
        }
    }
}

/*
 * Builds the site drop-down items for MVC views from the unit of work's Sites, and reads the sites
 * afresh on every get.
 */
using System.Collections.Generic;
using System.Linq;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using System.Collections.ObjectModel;
using System.Web.Mvc;

namespace Peldadex.ClinicalStudy.Base.Modules.Lookups
{
  public class SiteLookup
    : LookupBase
  {
    public static ICollection<SelectListItem> SiteList
    {
      // Assignments are discarded; the getter always rebuilds the list.
      set { }
      get
      {
        var items = new Collection<SelectListItem>();

        var sites = UnitOfWork.Sites.ToList();

        // The placeholder always comes first with Value "-1"; the sites follow in store order,
        // each valued by its SiteId.
        items.Add(new SelectListItem {Text = "-- Select Site --", Value = "-1"});

        foreach (Site s in sites)
        {
          items.Add(new SelectListItem
                      {
                        Text = s.Name,
                        Value = s.SiteId.ToString()
                      }
                    );
        }

        return items;
      }
  }
}
}

/*
 * Gives views a fixed Active/Deleted/Archived drop-down list whose values are the strings "1", "2"
 * and "3".
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Web.Mvc;

namespace Peldadex.ClinicalStudy.Base.Modules.Lookups
{
    public class StatusLookup : LookupBase
    {
        #region Properties
        /// <summary>
        /// The getter builds a new collection on every read, so marking an item selected affects
        /// only that caller. Assignments are ignored.
        /// </summary>
        public static ICollection<SelectListItem> StatusList
        {
            get
            {
                return new Collection<SelectListItem>()
                {
                    new SelectListItem() { Text = "Active", Value="1"},
                    new SelectListItem() { Text = "Deleted", Value="2"},
                    new SelectListItem() { Text = "Archived", Value="3"}
                    
                };
            }
            set
            {

            }
        }

        #endregion
    }
}

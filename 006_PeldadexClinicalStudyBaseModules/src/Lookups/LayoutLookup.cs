using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Web.Mvc;

namespace Peldadex.ClinicalStudy.Base.Modules.Lookups
{
    /// <summary>
    /// Fixed choices for a form's layout. The values 1 to 3 are posted as strings.
    /// </summary>
    public static class LayoutLookup
    {
        public static ICollection<SelectListItem> LayoutOption
        {
            get
            {
                return new Collection<SelectListItem>
                           {   //Leave Value blank if you don't want to made required validation on admin provided value
                               new SelectListItem{ Text = "Horizontal", Value = "1" },
                               new SelectListItem{ Text = "Vertical", Value = "2" },
                               new SelectListItem{ Text = "Two Columns", Value = "3" },
                           };
            }
            // Assignments are discarded. Every read builds a new collection with no placeholder,
            // so the first item is the default.
            set {}
        }
       
    }
}

/*
 * Supplies fixed option lists for MVC drop-downs, covering form layouts, form or lab type, gender,
 * role and statuses, plus a status-text lookup by numeric id. Each getter builds a new collection
 * on every read, so a caller can change the result without affecting later reads. The setters
 * discard whatever is assigned. GetStatus works on top of StatusListLookup and inherits its values
 * and order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web.Mvc;

namespace Peldadex.ClinicalStudy.Base.Modules.Lookups
{
    public class UtilLookup
    {
        public static ICollection<SelectListItem> FormLayoutTypeLookup
        {
            get
            {
                return new Collection<SelectListItem>
                           {
                               new SelectListItem {Text = "Horizontal", Value = "1"},
                               new SelectListItem {Text = "Vertical", Value = "2"},
                               new SelectListItem {Text = "Two Columns", Value = "45"},
                           };
            }
            // Assigning to this property is accepted and ignored, so the list can never be
            // replaced; the other lookups behave the same way.
            set
            {
            }
        }

        public static ICollection<SelectListItem> FormOrLabTypeLookup
        {
            get
            {
                return new Collection<SelectListItem>
                           {
                               new SelectListItem {Text = "Form", Value = "0"},
                               new SelectListItem {Text = "Lab", Value = "1"},
                           };
            }
            set
            {
            }
        }

        public static ICollection<SelectListItem> GenderListLookup
        {
            get
            {
                // The first entry has an empty value, so choosing the placeholder posts no gender
                // code.
                return new Collection<SelectListItem>
                           {
                               new SelectListItem {Text = "-Select-", Value = ""},
                               new SelectListItem {Text = "Male", Value = "M"},
                               new SelectListItem {Text = "Female", Value = "F"}
                           };
            }
            set { }
        }


        public static ICollection<SelectListItem> RoleListLookup
        {
            get
            {
                return new Collection<SelectListItem>
                           {
                               new SelectListItem {Text = "Guest", Value = "0"},
                               new SelectListItem {Text = "AppUser", Value = "1"},
                               new SelectListItem {Text = "Admin", Value = "2"}
                           };
            }
            set { }
        }

        public static ICollection<SelectListItem> StatusListLookup
        {
            get
            {
                // The codes have gaps between them, so callers must match on the string value and
                // not on position in the list.
                var statuses = new Collection<SelectListItem>
            {
                    new SelectListItem {Text = "Active", Value = "1"},
                    new SelectListItem {Text = "Cancelled", Value = "3"},
                    new SelectListItem {Text = "Terminated", Value = "4"},
                    new SelectListItem {Text = "Incomplete", Value = "5"},
                    new SelectListItem {Text = "Completed", Value = "6"},
                    new SelectListItem {Text = "Not Started", Value = "10"},
                    new SelectListItem {Text = "Started", Value = "12"},
                    new SelectListItem {Text = "In Progress", Value = "14"},
                    new SelectListItem {Text = "Ended", Value = "20"},
                    new SelectListItem {Text = "Unknown", Value = "99"}
                };

                // Sorting by display text puts Active first and Unknown last. ToList returns a
                // List, not the Collection built above.
                return statuses.OrderBy(l => l.Text).ToList();
            }
            set { }
        }

        /// <summary>
        /// Looks up the text by comparing against the id's decimal string, so 10 matches "10"; an
        /// id not in the list gives null.
        /// </summary>
        public static string GetStatus(int id)
        {
            // This call rebuilds and re-sorts the whole status list every time. Because no two
            // values repeat, FirstOrDefault can find at most one match.
            var status = StatusListLookup.Where(s => s.Value == id.ToString()).FirstOrDefault();
            return status == null ? null : status.Text;
        }
    }
}

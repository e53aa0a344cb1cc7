/*
 * Supplies the drop-down options used by medication screens. Drug units are a fixed list. The
 * other lists are read from the Codes table on every get, filtered by one code-type id, and start
 * with a "--Select--" item whose empty Value means nothing is chosen. Each read takes its unit of
 * work from LookupBase. Every setter is empty, so assigning a list has no effect.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web.Mvc;

namespace Peldadex.ClinicalStudy.Base.Modules.Lookups
{
    public class Medication : LookupBase
    {
        /// <summary>
        /// A new collection is built on each get, so a caller changing the returned list does not
        /// affect other callers.
        /// </summary>
        public static ICollection<SelectListItem> DrugUnitsList {
            get
            {
                return new Collection<SelectListItem>
                           {   //Leave Value blank if you don't want to made required validation on admin provided value
                               new SelectListItem{ Text = "----", Value = "" },
                               new SelectListItem{ Text = "MG", Value = "MG" },
                               new SelectListItem{ Text = "ML", Value = "ML" },
                               new SelectListItem{ Text = "Other", Value = "Other" },
                           };
            }
            set {}
        }
        
        public static ICollection<SelectListItem> FrequencyList
        {
            get
            {
                // Codes of type 4, ordered by SortOrder and then Name; each item's Value is the
                // CodeId as text, so a posted choice parses back to the code's id.
                var codes = UnitOfWork.Codes.Where(c => c.CodeType.CodeTypeId == 4).OrderBy(c => c.SortOrder).ThenBy(c => c.Name);
                var result = new Collection<SelectListItem> {new SelectListItem {Text = "--Select--", Value = ""}};
                // ToList runs the query once, before the loop adds items.
                foreach (var code in codes.ToList())
                {
                    result.Add(new SelectListItem {Text = code.Name, Value = code.CodeId.ToString()});
                }
                return result;
            }
            set { }
        }

        public static ICollection<SelectListItem> MultipleTrialsList
        {
            get
            {
                // Unlike the other database lists, this one is ordered by Name only, ignoring
                // SortOrder, and is enumerated straight from the query without ToList.
                var codes = UnitOfWork.Codes.Where(c => c.CodeType.CodeTypeId == 3).OrderBy(c => c.Name);
                var result = new Collection<SelectListItem> { new SelectListItem { Text = "--Select--", Value = "" } };
                foreach (var code in codes) result.Add(new SelectListItem { Text = code.Name, Value = code.CodeId.ToString() });
                return result;
            }
            set { }
        }
        public static ICollection<SelectListItem> ReasonStoppedList
        {
            get
            {
                // Same pattern as FrequencyList, for code type 5.
                var codes = UnitOfWork.Codes.Where(c => c.CodeType.CodeTypeId == 5).OrderBy(c => c.SortOrder).ThenBy(c => c.Name);
                var result = new Collection<SelectListItem> { new SelectListItem { Text = "--Select--", Value = "" } };
                foreach (var code in codes.ToList())
                {
                    result.Add(new SelectListItem { Text = code.Name, Value = code.CodeId.ToString() });
                }
                return result;
            }
            set { }
        }
        public static ICollection<SelectListItem> ResponseTypeList
        {
            get
            {
                // Same pattern as FrequencyList, for code type 6.
                var codes = UnitOfWork.Codes.Where(c => c.CodeType.CodeTypeId == 6).OrderBy(c => c.SortOrder).ThenBy(c => c.Name);
                var result = new Collection<SelectListItem> { new SelectListItem { Text = "--Select--", Value = "" } };
                foreach (var code in codes.ToList())
                {
                    result.Add(new SelectListItem { Text = code.Name, Value = code.CodeId.ToString() });
                }
                return result;
            }
            set { }
        }
        public static ICollection<SelectListItem> TreatmentInducedList
        {
            get
            {
                // Same pattern as FrequencyList, for code type 7.
                var codes = UnitOfWork.Codes.Where(c => c.CodeType.CodeTypeId == 7).OrderBy(c => c.SortOrder).ThenBy(c => c.Name);
                var result = new Collection<SelectListItem> { new SelectListItem { Text = "--Select--", Value = "" } };
                foreach (var code in codes.ToList())
                {
                    result.Add(new SelectListItem { Text = code.Name, Value = code.CodeId.ToString() });
                }
                return result;
            }
            set { }
        }
    }
}

/*
 * Builds dropdown lists of lab-type forms from the unit of work, with the form name as Text and
 * the form id as Value. Each getter queries again and fills a new Collection. Active and deleted
 * differ only in the status they match. The all list matches any status. Results are sorted by
 * form name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web.Mvc;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration;
using FormType = Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration.StudyFormType;

namespace Peldadex.ClinicalStudy.Base.Modules.Lookups
{
    public class LabsLookup : LookupBase
    {
        public static ICollection<SelectListItem> LabsListActive
        {
            get
            {
                Collection<SelectListItem> list = new Collection<SelectListItem>();
                var labTests = UnitOfWork.Forms.Where(form => form.FormType == (int)FormType.Lab && form.Status == (int)Status.Enabled).OrderBy(form => form.Name);
                // ToList() runs the whole query before the loop, so the ToString conversions
                // happen in memory.
                foreach (Form labTest in labTests.ToList())
                {
                    list.Add(new SelectListItem { Text = labTest.Name, Value = labTest.FormId.ToString() });
                }

                return list;
            }
            set { }
        }
        public static ICollection<SelectListItem> LabsListAll
        {
            get
            {
                Collection<SelectListItem> list = new Collection<SelectListItem>();

                // With no status filter, this list includes enabled, deleted and any other status
                // of lab forms.
                var labTests = UnitOfWork.Forms.Where(form => form.FormType == (int)FormType.Lab).OrderBy(form => form.Name);
                foreach (Form labTest in labTests.ToList())
                {
                    list.Add(new SelectListItem
                    {
                        Text = labTest.Name,
                        Value = labTest.FormId.ToString()
                    });
                }

                return list;
            }
            set { }
        }
        public static ICollection<SelectListItem> LabsListDeleted
        {
            get
            {
                var list = new Collection<SelectListItem>();
                // Same as LabsListActive except it keeps forms whose status is Deleted.
                var labTests = UnitOfWork.Forms.Where(form => form.FormType == (int)FormType.Lab && form.Status == (int)Status.Deleted).OrderBy(form => form.Name);
                foreach (Form labTest in labTests.ToList())
                {
                    list.Add(new SelectListItem
                    {
                        Text = labTest.Name,
                        Value = labTest.FormId.ToString()
                    });
                }

                return list;
            }
            set { }
        }
    }
}

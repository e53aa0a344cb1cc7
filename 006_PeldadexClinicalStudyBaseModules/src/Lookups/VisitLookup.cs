/*
 * Builds dropdown option lists of visits, visit types and arms from the UnitOfWork repositories.
 * Each getter runs its query again on every read, with no caching, and maps each row to a
 * SelectListItem whose Text is the row's Name and whose Value is its id as a string. A page that
 * reads VisitList twice therefore queries the database twice and gets two separate collections.
 * The setters are empty, so assigning to any of these properties has no effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Peldadex.ClinicalStudy.Base.Data.DBModel;

namespace Peldadex.ClinicalStudy.Base.Modules.Lookups
{
    /// <summary>
    /// To Store Visit LookUp
    /// </summary>
    public class VisitLookup : LookupBase
    {
        /// <summary>
        /// To get Visit(s).
        /// </summary>
        public static ICollection<SelectListItem> VisitList
        {
            get
            {
                var list = new System.Collections.ObjectModel.Collection<SelectListItem>();
                // ToList loads every visit into memory before any items are built, so the list
                // reflects the table at the moment of this read.
                var visits = UnitOfWork.Visits.ToList();

                foreach (var visit in visits)
                {
                    // Value holds the id as text, so a posted selection can be parsed back to a
                    // VisitId, for example id 7 becomes "7".
                    SelectListItem item = new SelectListItem()
                    {
                        Text = visit.Name,
                        Value = visit.VisitId.ToString()
                    };
                    list.Add(item);
                }
                return list;
            }
            // The assigned value is discarded, and the next read rebuilds the list from the
            // database.
            set
            {
            }
        }

        /// <summary>
        /// To get Visit Type(s).
        /// </summary>
        public static ICollection<SelectListItem> VisitTypeList
        {
            get
            {
                var list = new System.Collections.ObjectModel.Collection<SelectListItem>();
                // Loads all visit types in one query, as VisitList does for visits.
                var visitTypes = UnitOfWork.VisitTypes.ToList();

                foreach (var visitType in visitTypes)
                {
                    SelectListItem item = new SelectListItem()
                    {
                        Text = visitType.Name,
                        Value = visitType.VisitTypeId.ToString()
                    };
                    list.Add(item);
                }
                return list;
            }
            set
            {
            }
        }

        /// <summary>
        /// To get Arm(s).
        /// </summary>
        public static ICollection<SelectListItem> ArmList
        {
            get
            {
                var list = new System.Collections.ObjectModel.Collection<SelectListItem>();
                // The list is built the same way, and arm ids become the option values.
                var arms = UnitOfWork.Arms.ToList();

                foreach (var arm in arms)
                {
                    SelectListItem item = new SelectListItem()
                    {
                        Text = arm.Name,
                        Value = arm.ArmId.ToString()
                    };
                    list.Add(item);
                }
                return list;
            }
            set
            {
            }
        }
    }
}

/*
 * Represents a visit type with a name, code, description, an optional day range, ordering, status
 * and timestamps, plus the Visits of that type. The Visits collection is created lazily with
 * FixupVisits attached. FixupVisits sets each added Visit's VisitType to this one and clears it on
 * removal if it still refers here.
 */
using System;
using System.Collections.Generic;
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    public class VisitType
    {
    	#region Primitive Properties
        public virtual int VisitTypeId { get; set; }
        public virtual string Name { get; set; }
        public virtual string Code { get; set; }
        public virtual string Description { get; set; }
        /// <summary>
        /// DayFrom and DayTo are each nullable and independent; nothing here checks that DayFrom is
        /// not greater than DayTo.
        /// </summary>
        public virtual Nullable<int> DayFrom { get; set; }
        public virtual Nullable<int> DayTo { get; set; }
        public virtual int SortOrder { get; set; }
        public virtual int Status { get; set; }
        public virtual System.DateTime CreatedOn { get; set; }
        public virtual Nullable<System.DateTime> UpdatedOn { get; set; }

        #endregion

    	#region Navigation Properties
    	private ICollection<Visit> _visits;
        public virtual ICollection<Visit> Visits
        {
            get
            {
                if (_visits == null)
                {
                    var newCollection = new FixupCollection<Visit>();
                    newCollection.CollectionChanged += FixupVisits;
                    _visits = newCollection;
                }
                return _visits;
            }
            set
            {
                if (!ReferenceEquals(_visits, value))
                {
                    var previousValue = _visits as FixupCollection<Visit>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupVisits;
                    }
                    _visits = value;
                    // Only a FixupCollection gets the handler; assigning any other ICollection
                    // stops the automatic VisitType link for Visits added to it.
                    var newValue = value as FixupCollection<Visit>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupVisits;
                    }
                }
            }
        }

    	#endregion

    	#region Association Fixup
    
        private void FixupVisits(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Visit item in e.NewItems)
                {
                    item.VisitType = this;
                }
            }

            if (e.OldItems != null)
            {
                foreach (Visit item in e.OldItems)
                {
                    // If a Visit was reassigned to type B before being removed from this list, its
                    // VisitType is B and survives the removal.
                    if (ReferenceEquals(item.VisitType, this))
                    {
                        item.VisitType = null;
                    }
                }
            }
        }

    	#endregion

	}
}

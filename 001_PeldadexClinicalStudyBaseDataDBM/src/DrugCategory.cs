/*
 * Describes a drug category with a name, code, description, directions, sort order, status and
 * timestamps, and owns a collection of drug classes. DrugClasses is built on first read with a
 * change handler. That handler points each class added to this collection at this category and
 * clears the reference on each removed class that still points here.
 */
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    
    public class DrugCategory
    {
		#region Primitive Properties
	
		public virtual int DrugCategoryId
        {
            get;
            set;
        }
    
		public virtual string Name
        {
            get;
            set;
        }
    
		public virtual string Description
        {
            get;
            set;
        }
    
		public virtual string Code
        {
            get;
            set;
        }
    
		public virtual string Directions
        {
            get;
            set;
        }
    
		public virtual int SortOrder
        {
            get;
            set;
        }
    
		public virtual int Status
        {
            get;
            set;
        }
    
		/// <summary>
		/// Unlike UpdatedOn, this is not nullable, so it reads as DateTime.MinValue until a value
		/// is assigned.
		/// </summary>
		public virtual System.DateTime CreatedOn
        {
            get;
            set;
        }
    
		public virtual Nullable<global::System.DateTime> UpdatedOn
        {
            get;
            set;
        }

		#endregion

		#region Navigation Properties
	
		public virtual ICollection<DrugClass> DrugClasses
		{
		    get
		    {
		        if (_drugClasses == null)
		        {
                    var newCollection = new FixupCollection<DrugClass>();
                    newCollection.CollectionChanged += FixupDrugClasses;
                    _drugClasses = newCollection;
		        }
		        return _drugClasses;
		    }
		    set
		    {
		        // Reassigning the collection moves the change handler to the new value; a plain
		        // ICollection that is not a FixupCollection is stored without one.
		        if (!ReferenceEquals(_drugClasses, value))
		        {
		            var previousValue = _drugClasses as FixupCollection<DrugClass>;
		            if (previousValue != null)
		            {
		                previousValue.CollectionChanged -= FixupDrugClasses;
		            }
		            _drugClasses = value;
		            var newValue = value as FixupCollection<DrugClass>;
		            if (newValue != null)
		            {
		                newValue.CollectionChanged += FixupDrugClasses;
		            }
		        }
		    }
		}
        private ICollection<DrugClass> _drugClasses;

        private void FixupDrugClasses(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
			{
			    foreach (DrugClass item in e.NewItems)
			    {
	                item.DrugCategory = this;
		        }
			}

            if (e.OldItems != null)
			{
			    foreach (DrugClass item in e.OldItems)
			    {
                    // The reference is cleared only when the class still points here, so a class
                    // already added to another category stays attached to that one.
                    if (ReferenceEquals(item.DrugCategory, this))
                    {
                        item.DrugCategory = null;
                    }
		        }
			}
        }

		#endregion

    }
}

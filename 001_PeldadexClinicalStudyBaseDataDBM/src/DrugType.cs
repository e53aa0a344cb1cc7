/*
 * Describes a drug type with a name, description, directions, sort order, status and timestamps,
 * and holds the drugs of that type. Its Drugs collection is created lazily with a handler. The
 * handler sets each added drug's DrugType to this object and clears it on removed drugs that still
 * point here.
 */
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    
    public class DrugType
    {
		#region Primitive Properties
	
		public virtual int DrugTypeId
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
		/// This defaults to DateTime.MinValue when never set, while UpdatedOn stays null.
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
	
		public virtual ICollection<Drug> Drugs
		{
		    get
		    {
		        // Because the handler is wired at creation, before any drug can be added, even the
		        // first Add sets the drug's DrugType.
		        if (_drugs == null)
		        {
                    var newCollection = new FixupCollection<Drug>();
                    newCollection.CollectionChanged += FixupDrugs;
                    _drugs = newCollection;
		        }
		        return _drugs;
		    }
		    set
		    {
		        if (!ReferenceEquals(_drugs, value))
		        {
		            var previousValue = _drugs as FixupCollection<Drug>;
		            if (previousValue != null)
		            {
		                previousValue.CollectionChanged -= FixupDrugs;
		            }
		            _drugs = value;
		            var newValue = value as FixupCollection<Drug>;
		            if (newValue != null)
		            {
		                newValue.CollectionChanged += FixupDrugs;
		            }
		        }
		    }
		}
        private ICollection<Drug> _drugs;

        private void FixupDrugs(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
			{
			    foreach (Drug item in e.NewItems)
			    {
	                // The value is assigned without checking the drug's current DrugType, so
	                // adding a drug here repoints it even if it referenced another type.
	                item.DrugType = this;
		        }
			}

            if (e.OldItems != null)
			{
			    foreach (Drug item in e.OldItems)
			    {
                    if (ReferenceEquals(item.DrugType, this))
                    {
                        item.DrugType = null;
                    }
		        }
			}
        }

		#endregion

    }
}

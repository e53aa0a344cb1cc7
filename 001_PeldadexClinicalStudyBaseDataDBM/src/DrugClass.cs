/*
 * Models a drug class that belongs to one DrugCategory and owns a collection of Drug entities,
 * keeping both sides of each relationship consistent in memory. The scalar DrugCategoryId and the
 * DrugCategory reference are kept in step through their setters and FixupDrugCategory. Changes to
 * the Drugs collection update each Drug's DrugClass through FixupDrugs.
 */
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Data.Objects.DataClasses;
    using System.Linq;
    using System.Xml.Serialization;
    
    public class DrugClass
    {
        #region Primitive Properties
        
        public virtual int DrugClassId { get; set; }
        
        /// <summary>
        /// Foreign key field. Its setter drops a DrugCategory reference whose id disagrees before
        /// storing the new value. For example, with category 7 attached, setting 9 nulls
        /// DrugCategory, which removes this class from category 7's DrugClasses, and then stores 9.
        /// </summary>
        private int _drugCategoryId;
        public virtual int DrugCategoryId
        {
            get { return _drugCategoryId; }
            set
            {
                if (_drugCategoryId != value)
                {
                    if (DrugCategory != null && DrugCategory.DrugCategoryId != value)
                    {
                        DrugCategory = null;
                    }
                    _drugCategoryId = value;
                }
            }
        }
        
        public virtual string Name { get; set; }
        
        public virtual string Description { get; set; }
        
        public virtual string Directions { get; set; }
        
        public virtual int SortOrder { get; set; }
        
        public virtual int Status { get; set; }
        
        public virtual System.DateTime CreatedOn { get; set; }
        
        public virtual Nullable<System.DateTime> UpdatedOn { get; set; }

        #endregion
        #region Navigation Properties
        
        private ICollection<Drug> _drugs;
        public virtual ICollection<Drug> Drugs
        {
            get
            {
                // Created on first read with FixupDrugs already attached; an assigned collection
                // that is not a FixupCollection gets no fixup.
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
        
        private DrugCategory _drugCategory;
        public virtual DrugCategory DrugCategory
        {
            get { return _drugCategory; }
            set
            {
                // Assigning the same category again returns here at once, which also ends any
                // re-entry if the category's own collection handling sets this property back.
                if (!ReferenceEquals(_drugCategory, value))
                {
                    var previousValue = _drugCategory;
                    _drugCategory = value;
                    FixupDrugCategory(previousValue);
                }
            }
        }

        #endregion
        #region Association Fixup
        
        private void FixupDrugCategory(DrugCategory previousValue)
        {
            // The Contains checks avoid calling Remove on a category that no longer lists this
            // class and adding a duplicate entry to the new one.
            if (previousValue != null && previousValue.DrugClasses.Contains(this))
            {
                previousValue.DrugClasses.Remove(this);
            }
    
            if (DrugCategory != null)
            {
                if (!DrugCategory.DrugClasses.Contains(this))
                {
                    DrugCategory.DrugClasses.Add(this);
                }
                // Copies the category's id into the key, so 3 becomes 7. The DrugCategoryId setter
                // then sees DrugCategory.DrugCategoryId equal to 7 and keeps the reference instead
                // of clearing it.
                if (DrugCategoryId != DrugCategory.DrugCategoryId)
                {
                    DrugCategoryId = DrugCategory.DrugCategoryId;
                }
            }
        }
        
        private void FixupDrugs(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Drug item in e.NewItems)
                {
                    item.DrugClass = this;
                }
            }
            
            if (e.OldItems != null)
            {
                foreach (Drug item in e.OldItems)
                {
                    // A drug already reassigned to another class is left alone; only one still
                    // pointing here has its DrugClass cleared.
                    if (ReferenceEquals(item.DrugClass, this))
                    {
                        item.DrugClass = null;
                    }
                }
            }
        }

        #endregion
    }
}

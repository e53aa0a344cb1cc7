/*
 * Models a study arm as a plain entity whose Visits collection keeps each Visit's Arm reference in
 * step with membership. The Visits property creates a FixupCollection on first read and subscribes
 * FixupVisits to its change events. Assigning a different collection moves that subscription from
 * the old collection to the new one, but only where each is a FixupCollection.
 */
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Data.Objects.DataClasses;
    using System.Xml.Serialization;
    
    public class Arm
    {
        #region Primitive Properties
        
        public virtual int ArmId { get; set; }
        
        public virtual string Code { get; set; }
        
        public virtual string Name { get; set; }

        #endregion
        #region Navigation Properties
        
        /// <summary>
        /// Stays null until Visits is first read or assigned; an ICollection that is not a
        /// FixupCollection gets no fixup at all.
        /// </summary>
        private ICollection<Visit> _visits;
        public virtual ICollection<Visit> Visits
        {
            get
            {
                if (_visits == null)
                {
                    var newCollection = new FixupCollection<Visit>();
                    // The handler is attached before the collection is stored and returned, so the
                    // very first Add already sets the visit's Arm.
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
        
        private void FixupVisits(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Visit item in e.NewItems)
                {
                    item.Arm = this;
                }
            }
            
            if (e.OldItems != null)
            {
                foreach (Visit item in e.OldItems)
                {
                    // Only a visit still pointing at this arm is detached, so a visit already
                    // moved to another arm keeps its new Arm.
                    if (ReferenceEquals(item.Arm, this))
                    {
                        item.Arm = null;
                    }
                }
            }
        }

        #endregion
    }
}

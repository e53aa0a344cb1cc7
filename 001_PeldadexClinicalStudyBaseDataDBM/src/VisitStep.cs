/*
 * Represents a visit step with a name, a description and an active flag, and keeps two
 * relationships in step from this side. Visits is many-to-many: its handler adds or removes this
 * step in each Visit's own VisitSteps collection instead of setting a single reference.
 * VisitStepVisitSequences is one-to-many: its handler sets or clears each sequence item's
 * VisitStep. Both collections are created lazily with their handler attached, and the setters move
 * the handler when a new collection is assigned.
 */
using System;
using System.Collections.Generic;
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    public class VisitStep
    {
    	
        #region Primitive Properties
        public virtual int VisitStepId { get; set; }
        public virtual string Name { get; set; }
        public virtual string Description { get; set; }
        public virtual bool IsActive { get; set; }

        #endregion

    	#region Navigation Properties
    	private ICollection<Visit> _visits;
        public virtual ICollection<Visit> Visits
        {
            get
            {
                // The first read creates the collection, so the getter never returns null.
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
                // Reassigning Visits swaps the handler but does not add this step to the Visits
                // already held in the new collection.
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
        private ICollection<VisitStepVisitSequence> _visitStepVisitSequences;
        public virtual ICollection<VisitStepVisitSequence> VisitStepVisitSequences
        {
            get
            {
                if (_visitStepVisitSequences == null)
                {
                    var newCollection = new FixupCollection<VisitStepVisitSequence>();
                    newCollection.CollectionChanged += FixupVisitStepVisitSequences;
                    _visitStepVisitSequences = newCollection;
                }
                return _visitStepVisitSequences;
            }
            set
            {
                if (!ReferenceEquals(_visitStepVisitSequences, value))
                {
                    var previousValue = _visitStepVisitSequences as FixupCollection<VisitStepVisitSequence>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupVisitStepVisitSequences;
                    }
                    _visitStepVisitSequences = value;
                    var newValue = value as FixupCollection<VisitStepVisitSequence>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupVisitStepVisitSequences;
                    }
                }
            }
        }

    	#endregion

    	#region Association Fixup
    
        /// <summary>
        /// Unlike the one-to-many handlers, this one mirrors membership into a collection on the
        /// Visit: adding Visit v here makes this step appear in v.VisitSteps.
        /// </summary>
        private void FixupVisits(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Visit item in e.NewItems)
                {
                    // The Contains check keeps this step from being listed twice in a Visit's
                    // VisitSteps when it is already present there.
                    if (!item.VisitSteps.Contains(this))
                    {
                        item.VisitSteps.Add(this);
                    }
                }
            }

            if (e.OldItems != null)
            {
                foreach (Visit item in e.OldItems)
                {
                    // Removal is guarded the same way. VisitStep does not override Equals, so
                    // Contains and Remove match this exact instance by reference.
                    if (item.VisitSteps.Contains(this))
                    {
                        item.VisitSteps.Remove(this);
                    }
                }
            }
        }

        /// <summary>
        /// Sequence items carry a single VisitStep reference, so this handler assigns it on add and
        /// clears it on remove only while it still points here.
        /// </summary>
        private void FixupVisitStepVisitSequences(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (VisitStepVisitSequence item in e.NewItems)
                {
                    item.VisitStep = this;
                }
            }

            if (e.OldItems != null)
            {
                foreach (VisitStepVisitSequence item in e.OldItems)
                {
                    if (ReferenceEquals(item.VisitStep, this))
                    {
                        item.VisitStep = null;
                    }
                }
            }
        }

    	#endregion

	}
}

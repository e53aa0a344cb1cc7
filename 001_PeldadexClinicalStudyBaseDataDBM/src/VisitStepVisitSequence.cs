/*
 * Links a Visit to a VisitStep and carries DaysFromBase and IsActive for that pairing. Setting
 * either navigation property moves this object between the parents' VisitStepVisitSequences
 * collections and copies the parent's id into the matching key. Setting a key that disagrees with
 * the loaded parent clears that navigation. There is no guard flag here, and neither fixup has a
 * branch for null, so clearing a navigation leaves its int key unchanged.
 */
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    using System;
    using System.Data.Objects;
    using System.Data.EntityClient;

    public class VisitStepVisitSequence
    {
        #region Primitive Properties
    
        private int _visitStepId;
        public virtual int VisitStepId
        {
            get { return _visitStepId; }
            set
            {
                // With VisitStep 2 loaded, setting VisitStepId to 6 sets VisitStep to null, which
                // takes this object out of step 2's collection. Then _visitStepId becomes 6.
                // Setting the same value changes nothing.
                if (_visitStepId != value)
                {
                    if (this.VisitStep != null && this.VisitStep.VisitStepId != value)
                    {
                        this.VisitStep = null;
                    }
                    _visitStepId = value;
                }
            }
        }
    
        private int _visitId;
        public virtual int VisitId
        {
            get { return _visitId; }
            set
            {
                // Same rule as VisitStepId. With Visit 3 loaded, setting VisitId to 8 clears Visit
                // and takes this object out of visit 3's collection before storing 8.
                if (_visitId != value)
                {
                    if (this.Visit != null && this.Visit.VisitId != value)
                    {
                        this.Visit = null;
                    }
                    _visitId = value;
                }
            }
        }
    
    
        /// <summary>
        /// Plain stored values with no fixup; changing them does not touch Visit or VisitStep.
        /// </summary>
        public virtual int DaysFromBase
        {
            get;
            set;
        }

        public virtual bool IsActive
        {
            get;
            set;
        }

        #endregion
        #region Navigation Properties
    
        private Visit _visit;
        public virtual Visit Visit
        {
            get
            {
                return _visit;
            }
            set
            {
                // Only a different reference triggers fixup; reassigning the same Visit does
                // nothing.
                if (!ReferenceEquals(_visit, value))
                {
                    var previousValue = _visit;
                    _visit = value;
                    FixupVisit(previousValue);
                }
            }
        }

        private VisitStep _visitStep;
        public virtual VisitStep VisitStep
        {
            get
            {
                return _visitStep;
            }
            set
            {
                if (!ReferenceEquals(_visitStep, value))
                {
                    var previousValue = _visitStep;
                    _visitStep = value;
                    FixupVisitStep(previousValue);
                }
            }
        }

        #endregion
        #region Association Fixup
    
        /// <summary>
        /// Removes this object from the old visit's collection and adds it to the new visit's
        /// collection when it is missing, so repeated fixups add no duplicates. It then copies the
        /// id.
        /// </summary>
        private void FixupVisit(Visit previousValue)
        {
            if (previousValue != null && previousValue.VisitStepVisitSequences.Contains(this))
            {
                previousValue.VisitStepVisitSequences.Remove(this);
            }
    
            if (Visit != null)
            {
                if (!Visit.VisitStepVisitSequences.Contains(this))
                {
                    Visit.VisitStepVisitSequences.Add(this);
                }
                if (VisitId != Visit.VisitId)
                {
                    // VisitId's setter sees the matching Visit.VisitId and keeps the navigation,
                    // so this assignment does not undo the link just made.
                    VisitId = Visit.VisitId;
                }
            }
        }
    
        /// <summary>
        /// Mirrors FixupVisit for the step side. A null VisitStep only removes this object from the
        /// old step's collection and keeps VisitStepId.
        /// </summary>
        private void FixupVisitStep(VisitStep previousValue)
        {
            if (previousValue != null && previousValue.VisitStepVisitSequences.Contains(this))
            {
                previousValue.VisitStepVisitSequences.Remove(this);
            }
    
            if (VisitStep != null)
            {
                if (!VisitStep.VisitStepVisitSequences.Contains(this))
                {
                    VisitStep.VisitStepVisitSequences.Add(this);
                }
                if (VisitStepId != VisitStep.VisitStepId)
                {
                    VisitStepId = VisitStep.VisitStepId;
                }
            }
        }

        #endregion
    }
}

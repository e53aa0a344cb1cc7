/*
 * Links one subject to one drug and keeps two key and reference pairs consistent: SubjectId with
 * Subject, and DrugId with Drug. Setting a reference runs its fixup, which moves this record from
 * the old parent's SubjectDrugs to the new one's and copies the parent's id. Setting an id that
 * disagrees with the current reference drops that reference. Subject's SubjectDrugs handler sets
 * Subject here, so the link can be made from either side.
 */
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    using System;
    using System.Collections.Generic;
    
    public class SubjectDrug
    {
        /// <summary>
        /// Both start at 0 until set directly or copied from an assigned Subject or Drug.
        /// </summary>
        private int _subjectId;
        private int _drugId;
        private Drug _drug;
        private Subject _subject;
    
        public virtual int SubjectDrugId { get; set; }

        public virtual int SubjectId
        {
            get { return _subjectId; }
            set
            {
                // Example: linked to a Subject whose SubjectId is 12, setting SubjectId to 3 sets
                // Subject to null, whose FixupSubject takes this record out of that subject's
                // SubjectDrugs, and then stores 3.
                if (_subjectId != value)
                {
                    if (this.Subject != null && this.Subject.SubjectId != value)
                    {
                        this.Subject = null;
                    }
                    _subjectId = value;
                }
            }
        }

        public virtual int DrugId
        {
            get { return _drugId; }
            set
            {
                if (_drugId != value)
                {
                    if (this.Drug != null && this.Drug.DrugId != value)
                    {
                        this.Drug = null;
                    }
                    _drugId = value;
                }
            }
        }

        public virtual int AppointmentId { get; set; }

        public virtual Nullable<DateTime> StartDate { get; set; }

        public virtual Nullable<DateTime> EndDate { get; set; }

        public virtual Nullable<int> MultipleTrialsId { get; set; }

        public virtual Nullable<int> DurationUsed { get; set; }

        public virtual int ReasonStoppedId { get; set; }

        public virtual int ReasonTypeId { get; set; }

        public virtual int TreatmentInducedId { get; set; }

        public virtual int DosageFrequencyId { get; set; }

        public virtual bool IsCurrent { get; set; }

        public virtual bool IsChanged { get; set; }

        public virtual bool IsStopped { get; set; }

        public virtual bool IsBeforeStudy { get; set; }

        public virtual string Dosage { get; set; }

        public virtual string DosageType { get; set; }

        public virtual string Notes { get; set; }

        public virtual string MdNotes { get; set; }

        public virtual string Comments { get; set; }

        public virtual int Status { get; set; }

        public virtual DateTime CreatedOn { get; set; }

        public virtual Nullable<DateTime> UpdatedOn { get; set; }

        public virtual Drug Drug
        {
            get { return _drug; }
            set
            {
                if (!ReferenceEquals(_drug, value))
                {
                    var previousValue = _drug;
                    // _drug is set before FixupDrug runs, so its write to DrugId finds a Drug with
                    // the same id and does not clear it.
                    _drug = value;
                    FixupDrug(previousValue);
                }
            }
        }

        public virtual Subject Subject
        {
            get { return _subject; }
            set
            {
                if (!ReferenceEquals(_subject, value))
                {
                    var previousValue = _subject;
                    _subject = value;
                    FixupSubject(previousValue);
                }
            }
        }

        /// <summary>
        /// Receives the Drug from before the change. With a null new Drug, it only detaches from
        /// the old one and leaves DrugId at its last value.
        /// </summary>
        private void FixupDrug(Drug previousValue)
        {
            if (previousValue != null && previousValue.SubjectDrugs.Contains(this))
            {
                previousValue.SubjectDrugs.Remove(this);
            }
    
            if (Drug != null)
            {
                if (!Drug.SubjectDrugs.Contains(this))
                {
                    Drug.SubjectDrugs.Add(this);
                }
                if (DrugId != Drug.DrugId)
                {
                    DrugId = Drug.DrugId;
                }
            }
        }

        /// <summary>
        /// When SubjectDrugs is the FixupCollection its getter builds, the Add below raises
        /// Subject's handler, which sets Subject to this same subject. The ReferenceEquals check in
        /// the Subject setter makes that a no-op, so the chain stops there.
        /// </summary>
        private void FixupSubject(Subject previousValue)
        {
            if (previousValue != null && previousValue.SubjectDrugs.Contains(this))
            {
                previousValue.SubjectDrugs.Remove(this);
            }
    
            if (Subject != null)
            {
                if (!Subject.SubjectDrugs.Contains(this))
                {
                    Subject.SubjectDrugs.Add(this);
                }
                if (SubjectId != Subject.SubjectId)
                {
                    SubjectId = Subject.SubjectId;
                }
            }
        }
    }
}

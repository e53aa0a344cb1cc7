/*
 * Holds a flat record of one subject's drug use as plain auto-properties, with related rows
 * referenced only by id and, unlike Drug and AppUser, no navigation references or fixup logic.
 */
using System;

namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    
    public class SubjectDrugHistory
    {
        public virtual int SubjectDrugId { get; set; }
        public virtual int SubjectId { get; set; }
        public virtual int DrugId { get; set; }
        public virtual int AppointmentId { get; set; }
        public virtual DateTime? StartDate { get; set; }
        public virtual DateTime? EndDate { get; set; }
        public virtual int? MultipleTrialsId { get; set; }
        public virtual int? DurationUsed { get; set; }
        /// <summary>
        /// ReasonStoppedId, ReasonTypeId, TreatmentInducedId and DosageFrequencyId are
        /// non-nullable, so an unset value reads as 0 rather than null.
        /// </summary>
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
        /// <summary>
        /// CreatedOn and SavedOn are non-nullable and hold DateTime.MinValue until assigned,
        /// whereas UpdatedOn stays null.
        /// </summary>
        public virtual DateTime CreatedOn { get; set; }
        public virtual DateTime? UpdatedOn { get; set; }
        public virtual DateTime SavedOn { get; set; }

    }
}

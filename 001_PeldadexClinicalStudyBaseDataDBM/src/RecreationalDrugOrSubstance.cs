/*
 * Holds one recreational drug or substance entry, with scalar columns and two associations: a
 * required Subject keyed by an int and an optional Appointment keyed by a nullable int. Setting a
 * navigation property takes this object out of the previous parent's collection, adds it to the
 * new parent's collection, and copies the parent's key into the foreign-key property. Setting a
 * foreign-key property to a value that disagrees with the loaded parent clears that navigation
 * property instead. The _settingFK flag is raised while a foreign-key setter runs, so clearing the
 * navigation does not also write null into the key being set. The members are virtual so a derived
 * proxy type can override them.
 */
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    using System;
    using System.Data.Objects;
    using System.Data.EntityClient;

    public class RecreationalDrugOrSubstance
    {
        #region Primitive Properties
    
        private int _recreationalDrugOrSubstanceId;
        public virtual int RecreationalDrugOrSubstanceId
        {
            get { return _recreationalDrugOrSubstanceId; }
            set
            {
                {
                    _recreationalDrugOrSubstanceId = value;
                }
            }
        }
    
        private string _name;
        public virtual string Name
        {
            get { return _name; }
            set
            {
                {
                    _name = value;
                }
            }
        }
    
        /// <summary>
        /// Foreign key to Subject. For example, with Subject loaded and its SubjectId 5, setting
        /// SubjectId to 7 sets Subject to null, which takes this object out of that subject's
        /// collection. Then _subjectId becomes 7.
        /// </summary>
        private int _subjectId;
        public virtual int SubjectId
        {
            get { return _subjectId; }
            set
            {
                try
                {
                    // Raised before Subject can be cleared and lowered in finally, so it is reset
                    // even when a setter or collection call throws.
                    _settingFK = true;
                    // Setting the current value does nothing, so Subject stays loaded.
                    if (_subjectId != value)
                    {
                        if (this.Subject != null && this.Subject.SubjectId != value)
                        {
                            this.Subject = null;
                        }
                        _subjectId = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }
    
        private string _dose;
        public virtual string Dose
        {
            get { return _dose; }
            set
            {
                {
                    _dose = value;
                }
            }
        }
    
        private string _unit;
        public virtual string Unit
        {
            get { return _unit; }
            set
            {
                {
                    _unit = value;
                }
            }
        }
    
        private Nullable<int> _frequency;
        public virtual Nullable<int> Frequency
        {
            get { return _frequency; }
            set
            {
                {
                    _frequency = value;
                }
            }
        }
    
        private string _frequencyUnit;
        public virtual string FrequencyUnit
        {
            get { return _frequencyUnit; }
            set
            {
                {
                    _frequencyUnit = value;
                }
            }
        }
    
        private string _typeName;
        public virtual string TypeName
        {
            get { return _typeName; }
            set
            {
                {
                    _typeName = value;
                }
            }
        }
    
        private Nullable<System.DateTime> _useStartDate;
        public virtual Nullable<System.DateTime> UseStartDate
        {
            get { return _useStartDate; }
            set
            {
                {
                    _useStartDate = value;
                }
            }
        }
    
        private Nullable<System.DateTime> _useEndDate;
        public virtual Nullable<System.DateTime> UseEndDate
        {
            get { return _useEndDate; }
            set
            {
                {
                    _useEndDate = value;
                }
            }
        }
    
        private Nullable<int> _appointementId;
        /// <summary>
        /// Foreign key to Appointment. This is the case where _settingFK matters. With Appointment
        /// 4 loaded, setting AppointementId to 9 clears Appointment, and FixupAppointment then
        /// skips its branch that writes null to the key. After that, _appointementId becomes 9.
        /// </summary>
        public virtual Nullable<int> AppointementId
        {
            get { return _appointementId; }
            set
            {
                try
                {
                    _settingFK = true;
                    if (_appointementId != value)
                    {
                        // The comparison is lifted over the nullable value, so setting null also
                        // clears a loaded Appointment, because its int id never equals null.
                        if (this.Appointment != null && this.Appointment.AppointmentId != value)
                        {
                            this.Appointment = null;
                        }
                        _appointementId = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }
    
        private int _status;
        public virtual int Status
        {
            get { return _status; }
            set
            {
                {
                    _status = value;
                }
            }
        }
    
        private string _comments;
        public virtual string Comments
        {
            get { return _comments; }
            set
            {
                {
                    _comments = value;
                }
            }
        }
    
        private System.DateTime _createdOn;
        public virtual System.DateTime CreatedOn
        {
            get { return _createdOn; }
            set
            {
                {
                    _createdOn = value;
                }
            }
        }
    
        private Nullable<System.DateTime> _updatedOn;
        public virtual Nullable<System.DateTime> UpdatedOn
        {
            get { return _updatedOn; }
            set
            {
                {
                    _updatedOn = value;
                }
            }
        }
    
        private string _createdby;
        public virtual string Createdby
        {
            get { return _createdby; }
            set
            {
                {
                    _createdby = value;
                }
            }
        }
    
        private string _updatedBy;
        public virtual string UpdatedBy
        {
            get { return _updatedBy; }
            set
            {
                {
                    _updatedBy = value;
                }
            }
        }

        #endregion
        #region Navigation Properties
    
        private Appointment _appointment;
        public virtual Appointment Appointment
        {
            get
            {
                return _appointment;
            }
            set
            {
                // Assigning the object that is already set is a no-op, so no fixup runs and the
                // collections are not touched again.
                if (!ReferenceEquals(_appointment, value))
                {
                    var previousValue = _appointment;
                    _appointment = value;
                    FixupAppointment(previousValue);
                }
            }
        }

        private Subject _subject;
        public virtual Subject Subject
        {
            get
            {
                return _subject;
            }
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

        #endregion
        #region Association Fixup
    
        /// <summary>
        /// Keeps both ends in step. It removes this object from the old appointment's collection
        /// and adds it to the new one's collection only when it is missing, so there are no
        /// duplicates. It then aligns the key.
        /// </summary>
        private void FixupAppointment(Appointment previousValue)
        {
            if (previousValue != null && previousValue.RecreationalDrugOrSubstances.Contains(this))
            {
                previousValue.RecreationalDrugOrSubstances.Remove(this);
            }
    
            if (Appointment != null)
            {
                if (!Appointment.RecreationalDrugOrSubstances.Contains(this))
                {
                    Appointment.RecreationalDrugOrSubstances.Add(this);
                }
                // The key is written through its setter. Because Appointment already has the
                // matching id at that point, the setter keeps the navigation. For example,
                // Appointment 12 with AppointementId null leaves AppointementId at 12 and
                // Appointment loaded.
                if (AppointementId != Appointment.AppointmentId)
                {
                    AppointementId = Appointment.AppointmentId;
                }
            }
            else if (!_settingFK)
            {
                AppointementId = null;
            }
        }
    
        /// <summary>
        /// Same steps as FixupAppointment, but there is no branch for a null Subject. Clearing
        /// Subject therefore leaves SubjectId at its last value, since the int key cannot hold
        /// null.
        /// </summary>
        private void FixupSubject(Subject previousValue)
        {
            if (previousValue != null && previousValue.RecreationalDrugOrSubstances.Contains(this))
            {
                previousValue.RecreationalDrugOrSubstances.Remove(this);
            }
    
            if (Subject != null)
            {
                if (!Subject.RecreationalDrugOrSubstances.Contains(this))
                {
                    Subject.RecreationalDrugOrSubstances.Add(this);
                }
                if (SubjectId != Subject.SubjectId)
                {
                    SubjectId = Subject.SubjectId;
                }
            }
        }

        /// <summary>
        /// True only while SubjectId's or AppointementId's setter is running. Only FixupAppointment
        /// reads it.
        /// </summary>
        private bool _settingFK = false;

        #endregion
    }
}

/*
 * Keeps an answer's AppointmentFormId, its AppointmentForm reference and that form's FormAnswers
 * collection in agreement, whichever side is set. Setting AppointmentForm runs
 * FixupAppointmentForm, which takes the row out of the old form's FormAnswers, adds it to the new
 * form's collection and copies the new form's id. Setting AppointmentFormId to an id that differs
 * from the attached form's id clears AppointmentForm, and that fixup takes the row out of the old
 * collection. The two setters call each other, but each one acts only on a real change, so the
 * calls stop after one round.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    /// <summary>
    /// One answer given to one question of an appointment's form. AppointmentFormId and
    /// AppointmentForm stay in step, and the row is kept in that form's FormAnswers.
    /// </summary>
    public class FormAnswer
    {
        public virtual int FormAnswerId { get; set; }
        private int _appointmentFormId;
        public virtual int AppointmentFormId
        {
            get { return _appointmentFormId; }
            set
            {
                if (_appointmentFormId != value)
                {
                    // Example: the answer is attached to form 7 and its id is set to 9. The
                    // reference is cleared, the fixup removes the row from form 7's FormAnswers,
                    // and then 9 is stored. If the attached form already has id 9, it stays
                    // attached.
                    if (this.AppointmentForm != null && this.AppointmentForm.AppointmentFormId != value)
                    {
                        this.AppointmentForm = null;
                    }
                    _appointmentFormId = value;
                }
            }
        }
        public virtual int QuestionId { get; set; }
        public virtual int AnswerId { get; set; }
        public virtual string FreeTextAnswer { get; set; }
        public virtual System.DateTime CreatedOn { get; set; }
        public virtual Nullable<System.DateTime> UpdatedOn { get; set; }
        private AppointmentForm _appointmentForm;
        public virtual AppointmentForm AppointmentForm
        {
            get { return _appointmentForm; }
            set
            {
                // Assigning the same form again does nothing, so the fixup cannot add the row
                // twice.
                if (!ReferenceEquals(_appointmentForm, value))
                {
                    var previousValue = _appointmentForm;
                    _appointmentForm = value;
                    FixupAppointmentForm(previousValue);
                }
            }
        }

        private void FixupAppointmentForm(AppointmentForm previousValue)
        {
            if (previousValue != null && previousValue.FormAnswers.Contains(this))
            {
                previousValue.FormAnswers.Remove(this);
            }

            // Setting the form to null only removes the row from the old collection.
            // AppointmentFormId keeps its last value.
            if (this.AppointmentForm != null)
            {
                if (!this.AppointmentForm.FormAnswers.Contains(this))
                {
                    this.AppointmentForm.FormAnswers.Add(this);
                }
                // After this copy the ids match, so the AppointmentFormId setter leaves the
                // navigation in place and does not call back.
                if (AppointmentFormId != this.AppointmentForm.AppointmentFormId)
                {
                    AppointmentFormId = this.AppointmentForm.AppointmentFormId;
                }
            }
        }
    }
}

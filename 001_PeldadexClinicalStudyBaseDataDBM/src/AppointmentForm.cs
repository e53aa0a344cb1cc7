/*
 * Links one form to one appointment, carrying notes, comments, a total score, status, sort order
 * and audit fields, and keeps both sides of each link in step in memory. Setting FormId or
 * AppointmentId to a key that disagrees with the loaded parent drops that parent. Setting the Form
 * or Appointment reference moves this record between the parents' AppointmentForms collections and
 * copies the parent's key. FormAnswers is created on first read, and its change handler points
 * each added answer at this record and detaches each removed one.
 */
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    
    public class AppointmentForm
    {
		#region Primitive Properties
	
		public virtual int AppointmentFormId
        {
            get;
            set;
        }

		// These foreign keys will be fixed up by EF, as they are the key properties of the
		// principal entities. The properties, however, will maintain their values even when the
		// corresponding principal entities are null, making it easier to perform updates where a
		// relationship is severed.
    
		public virtual int FormId
		{
		    get
		    {
		        return _formId;
		    }
		    set
		    {
		        // Only a real change acts, and if the loaded Form carries a different key it is
		        // dropped, which also takes this record out of that Form's AppointmentForms. For
		        // example, with FormId 5 and Form.FormId 5, setting 7 clears Form and stores 7,
		        // while setting 5 again does nothing.
		        if (_formId != value)
		        {
		            if (Form != null && Form.FormId != value)
		            {
		                Form = null;
		            }
		            _formId = value;
		        }
		    }
		}
        private int _formId;
	
		public virtual int AppointmentId
		{
		    get
		    {
		        return _appointmentId;
		    }
		    set
		    {
		        if (_appointmentId != value)
		        {
		            // The same rule as FormId applies: a key that disagrees with the loaded
		            // Appointment drops that reference before the new key is stored.
		            if (Appointment != null && Appointment.AppointmentId != value)
		            {
		                Appointment = null;
		            }
		            _appointmentId = value;
		        }
		    }
		}
        private int _appointmentId;
    
		public virtual string Notes
        {
            get;
            set;
        }
    
		public virtual string Comments
        {
            get;
            set;
        }
    
		public virtual int TotalScore
        {
            get;
            set;
        }
    
		public virtual int Status
        {
            get;
            set;
        }
    
		public virtual Nullable<global::System.DateTime> UpdatedOn
        {
            get;
            set;
        }
    
		public virtual Nullable<int> SortOrder
        {
            get;
            set;
        }
    
		public virtual Nullable<global::System.DateTime> CreatedOn
        {
            get;
            set;
        }
    
		public virtual string CreatedBy
        {
            get;
            set;
        }
    
		public virtual string UpdatedBy
        {
            get;
            set;
        }

		#endregion

		#region Navigation Properties
	
		public virtual Appointment Appointment
		{
		    get
		    {
		        return _appointment;
		    }
		    set
		    {
		        // A repeat set with the same instance does nothing, which keeps fixup from running
		        // twice and ends any round trip back into this setter.
		        if (!ReferenceEquals(_appointment, value))
		        {
		            var previousValue = _appointment;
		            _appointment = value;
		            FixupAppointment(previousValue);
		        }
		    }
		}
        private Appointment _appointment;
    
		public virtual Form Form
		{
		    get
		    {
		        return _form;
		    }
		    set
		    {
		        if (!ReferenceEquals(_form, value))
		        {
		            var previousValue = _form;
		            _form = value;
		            FixupForm(previousValue);
		        }
		    }
		}
        private Form _form;
    
		public virtual ICollection<FormAnswer> FormAnswers
		{
		    get
		    {
		        // The handler is attached when the collection is created, so answers added to the
		        // returned collection get their back-reference set from the first Add.
		        if (_formAnswers == null)
		        {
                    var newCollection = new FixupCollection<FormAnswer>();
                    newCollection.CollectionChanged += FixupFormAnswers;
                    _formAnswers = newCollection;
		        }
		        return _formAnswers;
		    }
		    set
		    {
		        // The handler moves from the old collection to the new one; a collection that is
		        // not a FixupCollection gets no handler, so changes to it leave each answer's
		        // AppointmentForm untouched.
		        if (!ReferenceEquals(_formAnswers, value))
		        {
		            var previousValue = _formAnswers as FixupCollection<FormAnswer>;
		            if (previousValue != null)
		            {
		                previousValue.CollectionChanged -= FixupFormAnswers;
		            }
		            _formAnswers = value;
		            var newValue = value as FixupCollection<FormAnswer>;
		            if (newValue != null)
		            {
		                newValue.CollectionChanged += FixupFormAnswers;
		            }
		        }
		    }
		}
        private ICollection<FormAnswer> _formAnswers;

		#endregion

		#region Association Fixup
	
		private void FixupAppointment(Appointment previousValue)
		{
		    // This record is removed from the old parent first, then added to the new parent only
		    // if absent, so the move leaves no copy in the old list and no duplicate in the new
		    // one.
		    if (previousValue != null && previousValue.AppointmentForms.Contains(this))
		    {
		        previousValue.AppointmentForms.Remove(this);
		    }
	
		    if (Appointment != null)
		    {
		        if (!Appointment.AppointmentForms.Contains(this))
		        {
		            Appointment.AppointmentForms.Add(this);
		        }
		        // This assignment goes through the AppointmentId setter, and because the key now
		        // matches Appointment, that setter keeps the reference instead of clearing it.
		        if (AppointmentId != Appointment.AppointmentId)
		        {
		            AppointmentId = Appointment.AppointmentId;
		        }
		    }
		}
	
		private void FixupForm(Form previousValue)
		{
		    if (previousValue != null && previousValue.AppointmentForms.Contains(this))
		    {
		        previousValue.AppointmentForms.Remove(this);
		    }
	
		    if (Form != null)
		    {
		        if (!Form.AppointmentForms.Contains(this))
		        {
		            Form.AppointmentForms.Add(this);
		        }
		        if (FormId != Form.FormId)
		        {
		            FormId = Form.FormId;
		        }
		    }
		}

        private void FixupFormAnswers(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
			{
			    foreach (FormAnswer item in e.NewItems)
			    {
	                item.AppointmentForm = this;
		        }
			}

            if (e.OldItems != null)
			{
			    foreach (FormAnswer item in e.OldItems)
			    {
                    // An answer already pointed at another form is left alone; only answers still
                    // referencing this record are detached.
                    if (ReferenceEquals(item.AppointmentForm, this))
                    {
                        item.AppointmentForm = null;
                    }
		        }
			}
        }

		#endregion

    }
}

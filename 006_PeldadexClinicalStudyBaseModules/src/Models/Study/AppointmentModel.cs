/*
 * Extends the Appointment entity with UIStatus, a display text for Status made by the ToStatusUi
 * extension each time it is read.
 */
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions;
using System.Web.Mvc;

namespace Peldadex.ClinicalStudy.Base.Modules.Models.Study
{
    public class AppointmentModel : Appointment
    {
        public virtual string UIStatus
        {
            get
            {
            	return Status.ToStatusUi();
            }
        }
    }
}

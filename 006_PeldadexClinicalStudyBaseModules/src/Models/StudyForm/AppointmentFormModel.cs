/*
 * Subclasses the AppointmentForm entity without adding any members.
 */
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using System.Web.Mvc;

namespace Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm
{
    public class AppointmentFormModel : AppointmentForm
    {

    }
}

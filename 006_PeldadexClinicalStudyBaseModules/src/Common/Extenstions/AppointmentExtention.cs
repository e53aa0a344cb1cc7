/*
 * Converts appointments between the data-layer Appointment entity and AppointmentModel, one at a
 * time or as lists. Each single conversion creates a new target and passes it, with the source, to
 * ExtentionBase.To through the private To wrapper. The list methods only map each element through
 * those single conversions. Only the entity-to-model direction then sets the times and builds its
 * own user, subject and visit objects.
 */
using System.Collections.Generic;
using System.Linq;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Modules.Models.Study;

namespace Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions
{
    public static class AppointmentExtention
    {
        public static Appointment ToAppointment(this AppointmentModel appointmentModel)
        {
            var appt = new Appointment();
            To(appointmentModel, ref appt);

            return appt;
        }

        public static ICollection<Appointment> ToAppointmentList(
            this ICollection<AppointmentModel> appointments)
        {
           // A null collection makes Select throw ArgumentNullException, and an empty one yields
           // an empty list.
           return appointments.Select(v => v.ToAppointment()).ToList();
        }

        /// <summary>
        /// The assignments after To run last, so they override whatever ExtentionBase.To sets for
        /// these properties.
        /// </summary>
        public static AppointmentModel ToAppointmentModel(this Appointment appt)
        {
            var model = new AppointmentModel();
            To(appt, ref model);
            model.StartTime = appt.StartTime;
            model.EndTime = appt.EndTime;
            // Each related object is a new instance holding only the selected fields, so the model
            // shares no reference with the entity's navigation objects. When a navigation is null,
            // a stub still carries the foreign key; for example, a null AppUser with AppUserId 7
            // gives an AppUser whose only set field is AppUserId 7.
            model.AppUser = appt.AppUser != null ?
                new AppUser
                {
                    FirstName = appt.AppUser.FirstName,
                    LastName = appt.AppUser.LastName,
                    AppUserId = appt.AppUserId,
                    RoleId = appt.AppUser.RoleId
                } : new AppUser { AppUserId = appt.AppUserId };

            model.Subject = appt.Subject != null ?
                new Subject
                {
                    FirstName = appt.Subject.FirstName,
                    LastName = appt.Subject.LastName,
                    SubjectId = appt.SubjectId,
                    SiteId = appt.Subject.SiteId,
                    DateOfBirth = appt.Subject.DateOfBirth
                } : new Subject { SubjectId = appt.SubjectId };

            model.Visit = appt.Visit != null ?
                new Visit
                {
                    Name = appt.Visit.Name,
                    VisitId = appt.VisitId,
                    SortOrder = appt.Visit.SortOrder,
                    Description = appt.Visit.Description,
                    Status = appt.Visit.Status
                } : new Visit { VisitId = appt.VisitId };

            return model;
        }

        public static ICollection<AppointmentModel> ToAppointmentModelList(
            this ICollection<Appointment> appointments)
        {
            return appointments.Select(a => a.ToAppointmentModel()).ToList();
        }

        private static void To<TF, T>(TF from, ref T to)
        {
            ExtentionBase.To(from, ref to);
        }
    }
}

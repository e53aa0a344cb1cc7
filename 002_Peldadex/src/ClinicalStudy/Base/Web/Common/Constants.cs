/*
 * Holds string names for service keys and for role lists that the web layer shares.
 */
namespace Peldadex.ClinicalStudy.Base.Web.Common
{
    public class Constants
    {
        internal const string AdminService = "AdminService";
        internal const string ApplicationService = "ApplicationService";
        internal const string AppointmentService = "AppointmentService";
        internal const string FormService = "FormService";
        internal const string LoggingService = "LoggingService";
        internal const string ReportingService = "ReportingService";
        internal const string ScheduleService = "SchedulingService";
        internal const string SiteService = "SiteService";
        internal const string SubjectService = "SubjectService";

        /// <summary>
        /// Comma-separated, so an Authorize attribute given this value admits a user in either the
        /// Admin or the AppUser role.
        /// </summary>
        public const string RoleAdminAppuser = "Admin,AppUser";
        public const string RoleAdmin = "Admin";
        public const string RoleAppuser = "AppUser";
    }
}

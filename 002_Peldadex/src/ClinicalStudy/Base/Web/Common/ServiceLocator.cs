using System;
using System.Collections.Generic;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Loggers;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services;

namespace Peldadex.ClinicalStudy.Base.Web.Common
{
    /// <summary>
    /// Services by the names in Constants. Each GetService call builds a new instance, since every
    /// service holds a unit of work of its own.
    /// </summary>
    public static class ServiceLocator
    {
        private static readonly Dictionary<string, Func<object>> Services = new Dictionary<string, Func<object>>();

        public static void RegisterAllServices()
        {
            // The logger writes where the log4net section of Web.config says.
            log4net.Config.XmlConfigurator.Configure();
            Services[Constants.AdminService] = () => new AdminService();
            Services[Constants.ApplicationService] = () => new ApplicationService();
            Services[Constants.AppointmentService] = () => new AppointmentService();
            Services[Constants.FormService] = () => new FormService();
            Services[Constants.LoggingService] = () => new Log4NetAdapter();
            Services[Constants.ReportingService] = () => new ReportingService();
            Services[Constants.ScheduleService] = () => new SchedulingService();
            Services[Constants.SiteService] = () => new SiteService();
            Services[Constants.SubjectService] = () => new SubjectService();
        }

        public static T GetService<T>(string name)
        {
            return (T)Services[name]();
        }
    }
}

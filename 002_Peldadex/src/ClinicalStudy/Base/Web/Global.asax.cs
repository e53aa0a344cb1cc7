/*
 * Starts the MVC application: it registers services, wires a Ninject kernel as MVC's dependency
 * resolver, then registers areas, global filters and the default route. The resolver has to be set
 * before any request is handled, so that controllers taking a service in their constructor can be
 * built.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Ninject.Web.Mvc;
using Ninject;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services;
using Peldadex.ClinicalStudy.Base.Web.Common;

namespace ClinicalStudy.Base.Web
{
    // Note: For instructions on enabling IIS6 or IIS7 classic mode, 
    // visit http://go.microsoft.com/?LinkId=9394801

    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            RegisterServices();
            RegisterDependencyResolver();
            AreaRegistration.RegisterAllAreas();
            RegisterGlobalFilters(GlobalFilters.Filters);
            RegisterRoutes(RouteTable.Routes);
        }

        private void RegisterDependencyResolver()
        {
            // Each interface is bound to one concrete service; Ninject's default transient scope
            // gives every resolution a new instance.
            var kernel = new StandardKernel();
            
            kernel.Bind<IFormBuilder>().To<FormBuilderService>();
            kernel.Bind<IAdminService>().To<AdminService>();
            kernel.Bind<IApplicationService>().To<ApplicationService>();
            kernel.Bind<IAppointmentService>().To<AppointmentService>();
            kernel.Bind<IFormService>().To<FormService>();
            kernel.Bind<IReportingService>().To<ReportingService>();
            kernel.Bind<ISchedulingService>().To<SchedulingService>();
            kernel.Bind<ISiteService>().To<SiteService>();
            kernel.Bind<IStudyService>().To<StudyService>();
            kernel.Bind<ISubjectService>().To<SubjectService>();
            kernel.Bind<IUserService>().To<UserService>();
            kernel.Bind<IMedicationService>().To<MedicationService>();
            kernel.Bind<IMatrixService>().To<MatrixService>();

            // From here on, MVC asks the kernel for controllers and their constructor arguments.
            DependencyResolver.SetResolver(new NinjectDependencyResolver(kernel));
        }

        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            // HandleErrorAttribute renders the Error view for unhandled exceptions when custom
            // errors are enabled.
            filters.Add(new HandleErrorAttribute());
            filters.Add(new JsonModelFilter());
        }

        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // A URL such as /Site/Edit/5 maps to SiteController.Edit with id 5, and an empty path
            // goes to Home/Index.
            routes.MapRoute(
                "Default", // Route name
                "{controller}/{action}/{id}", // URL with parameters
                new { controller = "Home", action = "Index", id = UrlParameter.Optional } // Parameter defaults
            );

        }

        private static void RegisterServices()
        {
            ServiceLocator.RegisterAllServices();
        }
    }

}

/*
 * Sets up Ninject dependency injection for the MVC site: WebActivator runs Start before the
 * application starts and Stop when it shuts down, and the shared bootstrapper builds its kernel
 * through CreateKernel.
 */
using System.Web.Mvc;
using System.Web.Routing;
using Microsoft.Web.Infrastructure.DynamicModuleHelper;
using Ninject;
using Ninject.Modules;
using Ninject.Web.Mvc;
using WebActivator;

[assembly: WebActivator.PreApplicationStartMethod(typeof(Peldadex.Base.Web.App_Start.NinjectMVC3), "Start")]
[assembly: WebActivator.ApplicationShutdownMethod(typeof(Peldadex.Base.Web.App_Start.NinjectMVC3), "Stop")]

namespace Peldadex.Base.Web.App_Start
{
    public static class NinjectMVC3
    {
        private static readonly Bootstrapper bootstrapper = new Bootstrapper();
        /// Starts the application
        public static void Start()
        {
            // The module is registered dynamically because this runs before application start,
            // while HTTP modules can still be added.
            DynamicModuleUtility.RegisterModule(typeof(OnePerRequestModule));
            bootstrapper.Initialize(CreateKernel);
        }

        /// Stops the application.
        public static void Stop()
        {
            bootstrapper.ShutDown();
        }

        /// Creates the kernel that will manage your application.

        private static IKernel CreateKernel()
        {
            var kernel = new StandardKernel();
            RegisterServices(kernel);
            return kernel;
        }

        /// Load your modules or register your services here!
        private static void RegisterServices(IKernel kernel)
        {
        }
    }
}

// Stand-in for Ninject.Web.Mvc (the Ninject.MVC3 package), which no registry serves: the three types
// that the study app's start-up uses. MVC's own filter and validator providers are left in place,
// so [Authorize] and the other attribute filters keep working whichever resolver is set last.
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Ninject.Activation.Caching;
using Ninject.Syntax;

namespace Ninject.Web.Mvc
{
    /// <summary>Answers MVC's requests for services from a Ninject kernel.</summary>
    public class NinjectDependencyResolver : IDependencyResolver
    {
        readonly IResolutionRoot _resolutionRoot;

        public NinjectDependencyResolver(IResolutionRoot resolutionRoot)
        {
            _resolutionRoot = resolutionRoot;
        }

        public object GetService(Type serviceType)
        {
            return _resolutionRoot.TryGet(serviceType);
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            return _resolutionRoot.GetAll(serviceType);
        }
    }

    /// <summary>Makes the application's kernel and hands it to MVC.</summary>
    public class Bootstrapper
    {
        internal static IKernel Kernel { get; private set; }

        public void Initialize(Func<IKernel> createKernelCallback)
        {
            Kernel = createKernelCallback();
            DependencyResolver.SetResolver(new NinjectDependencyResolver(Kernel));
        }

        public void ShutDown()
        {
            if (Kernel != null) Kernel.Dispose();
            Kernel = null;
        }
    }

    /// <summary>Releases the kernel's objects scoped to a request when the request ends.</summary>
    public class OnePerRequestModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.EndRequest += (sender, e) =>
            {
                IKernel kernel = Bootstrapper.Kernel;
                if (kernel != null) kernel.Components.Get<ICache>().Clear(HttpContext.Current);
            };
        }

        public void Dispose()
        {
        }
    }
}

/*
 * Serves the home, about and not-found views, logging once each time a controller instance is
 * constructed, before any action runs.
 */
using System.Web.Mvc;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Loggers;
using Peldadex.ClinicalStudy.Base.Web.Common;

namespace Peldadex.ClinicalStudy.Base.Web.Controllers
{
    public class HomeController : Controller
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so the logger is already
        /// resolved by name when the constructor logs.
        /// </summary>
        private readonly ILogger _logger = ServiceLocator.GetService<ILogger>("LoggingService");
        public HomeController()
        {
            _logger.Log("Home Controller");
        }

        public ActionResult Index()
        {
            ViewBag.Message = "Welcome to CLIRES-3";

            return View();
        }

        public ActionResult About()
        {
            return View();
        }

        public ActionResult NotFound()
        {
            return View();
        }
    }
}

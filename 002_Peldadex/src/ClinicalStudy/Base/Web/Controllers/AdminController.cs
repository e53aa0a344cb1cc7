/*
 * Serves the admin area's pages: Index, SiteSettings and StudySteps each return their default view
 * with no model, and every action needs the Admin role.
 */
using System;
using System.Web.Mvc;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using Peldadex.ClinicalStudy.Base.Modules.Models.Schedule;


namespace Peldadex.ClinicalStudy.Base.Web.Controllers
{
    /// <summary>
    /// An IAdminService comes in through the constructor, so the controller must be built by a
    /// resolver or caller that can supply one.
    /// </summary>
    public class AdminController : Controller
    {
        private readonly IAdminService _adminService;

        public AdminController(IAdminService adminService)
        {
            _adminService = adminService;
        }

        [Authorize(Roles = "Admin")]
        public ActionResult Index()
        {
           
            return View();
        }

        [Authorize(Roles = "Admin")]
        public ActionResult SiteSettings()
        {
           
            return View();
        }

         [Authorize(Roles = "Admin")]
        public ActionResult StudySteps()
        {
            return View();
        }
    }
}

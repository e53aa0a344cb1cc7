/*
 * Serves admin-only pages that list, create, edit and delete study sites, passing each request
 * straight to the injected site service. Writes stamp UTC times on the posted model before handing
 * it over. If the service throws, the action stays on the page and shows the error text instead of
 * redirecting to the list.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudySite;

namespace Peldadex.ClinicalStudy.Base.Web.Controllers
{
    public class SiteController : Controller
    {
        /// <summary>
        /// Supplied by the dependency resolver through the constructor; the controller holds no
        /// other state.
        /// </summary>
        private readonly ISiteService _service;

        public SiteController(ISiteService service)
        {
            _service = service;
        }

        [Authorize(Roles = "Admin")]
        public ActionResult Index()
        {
            var model = _service.GetSites();
            return View(model);
        }

        // GET: /Site/Create

        [Authorize(Roles = "Admin")]
        public ActionResult Create()
        {
            return View();
        }

        //
        // POST: /Site/Create

        [ValidateAntiForgeryToken]
        [Authorize(Roles = "Admin")]
        [HttpPost]
        public ActionResult Create(SiteModel site)
        {
            try
            {
                // The two stamps come from separate clock reads, so on a new site they can differ
                // by a few ticks.
                site.CreatedOn = DateTime.UtcNow;
                site.UpdatedOn = DateTime.UtcNow;
                _service.CreateSite(site);
                return RedirectToAction("Index");
            }
            catch (Exception ex)
            {
                // Only one level of nesting is unwrapped: the inner exception's message is shown
                // if there is one, else the outer one.
                ViewBag.Error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                return View(site);
            }
        }

        [Authorize(Roles = "Admin")]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            try
            {
                _service.DeleteSite(id);
                return RedirectToAction("Index");
            }
            catch (Exception ex)
            {
                ViewBag.Error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                return View();
            }
        }

        //
        // GET: /Site/Edit/5
        [Authorize(Roles = "Admin")]
        public ActionResult Edit(int id)
        {
            SiteModel model = _service.GetSite(id);
            return View(model);
        }

        //
        // POST: /Site/Edit/5
        [ValidateAntiForgeryToken]
        [Authorize(Roles = "Admin")]
        [HttpPost]
        public ActionResult Edit(SiteModel site)
        {
            try
            {
                // Only the update stamp is refreshed; CreatedOn keeps whatever value the posted
                // model carries.
                site.UpdatedOn = DateTime.UtcNow;
                _service.UpdateSite(site);
                return RedirectToAction("Index");
            }
            catch (Exception ex)
            {
                ViewBag.Error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                return View(site);
            }
        }
    }
}

/*
 * Admin-only MVC controller for study visits and for the matrix that maps study forms and labs to
 * visits. Each action hands its work to the injected IMatrixService. The list, create, edit and
 * delete actions redirect to the Visits list on success, and the JSON actions feed views with
 * trimmed form lists. Failures in create and edit are caught and shown on the same view through
 * ViewBag.Error rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyVisit;

namespace Peldadex.ClinicalStudy.Base.Web.Controllers
{
    public class MatrixController : Controller
    {
        private readonly IMatrixService _service;
        public MatrixController(IMatrixService service)
        {
            _service = service;
        }

        [Authorize(Roles = "Admin")]
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Output is cached for 30 seconds, so a visit that was just created or edited may not show
        /// in this list until the cache entry expires.
        /// </summary>
        [Authorize(Roles = "Admin")]
        [OutputCache(Duration = 30)]
        public ActionResult Visits()
        {
            var visits = _service.GetVisits();
            return View(visits);
        }

        [Authorize(Roles = "Admin")]
        public ActionResult VisitCreate()
        {
            return View();
        }

        [Authorize(Roles = "Admin")]
        public ActionResult VisitEdit(int id)
        {
            return View(_service.GetVisit(id));
        }

        [Authorize(Roles = "Admin")]
        [ValidateAntiForgeryToken]
        [HttpPost]
        public ActionResult VisitEdit(VisitModel visit)
        {
            try
            {
                _service.UpdateVisit(visit);
                return RedirectToAction("Visits");
            }
            catch (Exception ex)
            {
                // Uses the inner exception's message when one exists, and the outer message
                // otherwise; the posted model is sent back so the form keeps its values.
                ViewBag.Error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                return View(visit);
            }
        }

        [HttpPost]
        [Authorize(Roles = "Admin")]
        [ValidateAntiForgeryToken]
        public ActionResult VisitCreate(VisitModel visit)
        {
            try
            {
                // Both timestamps are set in UTC before the service call, so a new visit starts
                // with equal created and updated times.
                visit.CreatedOn = DateTime.UtcNow;
                visit.UpdatedOn = DateTime.UtcNow;
                _service.CreateVisit(visit);
                return RedirectToAction("Visits");
            }
            catch (Exception ex)
            {
                ViewBag.Error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                return View(visit);
            }
        }

        [Authorize(Roles = "Admin")]
        [ValidateAntiForgeryToken]
        public ActionResult VisitDelete(int id)
        {
            _service.DeleteVisit(id);
            return RedirectToAction("Visits");
        }

        [OutputCache(Duration = 30)]
        [Authorize(Roles = "Admin")]
        public ActionResult MatrixMap()
        {
            ViewBag.MatrixHTML = _service.MatrixMappingHTML();
            return View();
        }

        [Authorize(Roles = "Admin")]
        [OutputCache(Duration = 30)]
        public ActionResult MatrixMappingMgr()
        {
            return View();
        }

        [Authorize(Roles = "Admin")]
        public ActionResult VisitFormsOrder()
        {
            return View();
        }

        [ValidateAntiForgeryToken]
        [Authorize(Roles = "Admin")]
        public void UpdateVisitMapping(int? visitId, string ids)
        {
            // A missing visit id throws instead of returning an error view; this void action gives
            // the caller no other result.
            if (!visitId.HasValue)
                throw new Exception("Visit Must be selected");

            // Empty entries are dropped, so "3,,7," yields ids 3 and 7, and an empty string yields
            // an empty array; any non-numeric entry makes int.Parse throw before the service is
            // called.
            var strArrayIds = ids.Split(new char[]
                {
                    ','
                }, StringSplitOptions.RemoveEmptyEntries);
            var newIds = strArrayIds.Select(int.Parse).ToList();
            _service.CreateVisitToFormMap(visitId.Value, newIds.ToArray());

        }
        [HttpPost]
        [Authorize(Roles = "Admin")]
        [ValidateAntiForgeryToken]
        public ActionResult SubmitSortOrderUpdate(FormCollection form)
        {
            var visitId = int.Parse(form["VisitId"]);
            var formIdUpdates = new Dictionary<int, int>();
            // Each key that parses to a positive integer is taken as a form id, and its value as
            // the new sort order. Other keys, such as VisitId, fail TryParse, leave 0 and are
            // skipped. For example, key "12" with value "3" maps form 12 to order 3, and a
            // non-numeric value gives order 0.
            foreach (var key in form.AllKeys)
            {
                int formId;
                int.TryParse(key, out formId);

                if (formId <= 0) continue;

                int newSortOrder;
                int.TryParse(form[key], out newSortOrder);

                // Add throws if two keys parse to the same id, such as "5" and "05".
                formIdUpdates.Add(formId, newSortOrder);
            }

            _service.UpdateVisitFormsOrder(visitId, formIdUpdates);
            return RedirectToAction("Index");
        }

        [Authorize(Roles = "Admin")]
        [OutputCache(Duration = 30)]
        [ValidateAntiForgeryToken]
        public JsonResult GetActiveForms(string formType)
        {
            ICollection<StudyFormModel> forms = null;

            // Only "Form" and "Lab" select a type; any other value, including null, leaves forms
            // null and returns an empty JSON string.
            switch (formType)
            {
                case "Form":
                    forms = _service.GetActiveForms(StudyFormType.Form);
                    break;
                case "Lab":
                    forms = _service.GetActiveForms(StudyFormType.Lab);
                    break;
            }

            if (forms != null)
            {

                // Projects to new models that hold only FormId, Name and SortOrder, so no other
                // data from the service models reaches the JSON.
                var formsbase = forms.Select(form => new StudyFormModel() { FormId = form.FormId, Name = form.Name, SortOrder = form.SortOrder }).ToList();
                return Json(formsbase);
            }
            else return Json("");
        }

        [ValidateAntiForgeryToken]
        [OutputCache(Duration = 30)]
        [Authorize(Roles = "Admin")]
        public JsonResult GetVisitMappedForms(int visitId)
        {
            ICollection<StudyFormModel> forms = _service.GetVisitMappedForms(visitId, StudyFormType.Form);
            var formsbase = forms.Select(form => new StudyFormModel() { FormId = form.FormId, Name = form.Name, SortOrder = form.SortOrder }).ToList();
            return Json(formsbase);
        }

        [OutputCache(Duration = 30)]
        [ValidateAntiForgeryToken]
        [Authorize(Roles = "Admin")]
        public JsonResult GetVisitMappedLabs(int visitId)
        {
            // Same projection as GetVisitMappedForms, but for Lab-type forms mapped to the visit.
            var forms = _service.GetVisitMappedForms(visitId, StudyFormType.Lab);
            var formsbase = forms.Select(form => new StudyFormModel() { FormId = form.FormId, Name = form.Name, SortOrder = form.SortOrder }).ToList();
            return Json(formsbase);
        }
    }
}

/*
 * Shows a study form filled with a subject's saved answers for one appointment, and stores posted
 * answers back. Form reads the appointment to find the subject and the appointment's entry for
 * this form. Both save actions first replace all answers for the form and appointment, then set
 * that entry's status to in-progress or completed. They then redirect to a return address checked
 * against the current site.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm;
using Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions;
using Peldadex.ClinicalStudy.Base.Modules.Models.User;
using Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration;
using Peldadex.ClinicalStudy.Base.Modules.Models.Study;

namespace Peldadex.ClinicalStudy.Base.Web.Controllers
{
    public class StudyFormController : Controller
    {

        private readonly IStudyService _service;

        public StudyFormController(IStudyService service)
        {
            _service = service;
        }

        [Authorize(Roles = "Admin,AppUser")]
        public ActionResult Form(int apid, int fid)
        {

            AppointmentModel appointment = _service.GetAppointment(apid);

            // Answers are looked up by subject rather than by appointment, so the appointment has
            // to be read first to get its SubjectId.
            StudyFormModel model = _service.GetFormWithAnswers(fid, appointment.SubjectId);

            ViewBag.FormQuestions = model.Questions.ToQuestionModelList();
            ViewBag.LayoutType = model.LayoutType.HasValue?model.LayoutType.Value:0;
            
            ViewBag.AppointmentId = apid;
            var appForm= appointment.AppointmentForms.Where(af => af.FormId == fid).FirstOrDefault();
            // If the appointment has no entry for this form, the view gets id 0 and no answers
            // instead of an error.
            ViewBag.AppointmentFormId = appForm!=null?appForm.AppointmentFormId: 0;
            ViewBag.FormAnswers = appForm != null ? appForm.FormAnswers : null;
            if (Request.UrlReferrer != null)
                ViewBag.ReturnTo = Request.UrlReferrer.AbsoluteUri;

            return View(model);
        }

        [ValidateAntiForgeryToken]
        [Authorize(Roles = "Admin,AppUser")]
        [HttpPost]
        public RedirectResult SaveContinue(FormCollection form, int formId, int apid, string returnTo)
        {
            SaveToDB(form, formId, apid);
            SetAppointmentFormStatus(apid, formId, StudyStatus.InProgress);
            return RedirectPermanent(GetReturnUrl(returnTo));
        }

        [Authorize(Roles = "Admin,AppUser")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public RedirectResult SaveFinish(FormCollection form, int formId, int apid, string returnTo)
        {
            SaveToDB(form, formId, apid);
            SetAppointmentFormStatus(apid, formId, StudyStatus.Completed);
            return RedirectPermanent(GetReturnUrl(returnTo));
        }

        /// <summary>
        /// Accepts a local path as is, or an absolute http or https URL whose host matches the
        /// request's host (ignoring case) and whose port also matches. Anything else, including
        /// empty input, falls back to the application root. For example, the referrer that Form
        /// captured on this same site passes, while a URL on another host or port resolves to the
        /// root.
        /// </summary>
        private string GetReturnUrl(string returnTo)
        {
            if (!string.IsNullOrEmpty(returnTo))
            {
                if (Url.IsLocalUrl(returnTo))
                    return returnTo;

                Uri target;
                if (Uri.TryCreate(returnTo, UriKind.Absolute, out target)
                    && (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
                    && string.Equals(target.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase)
                    && target.Port == Request.Url.Port)
                    return target.AbsoluteUri;
            }
            return Url.Content("~/");
        }

        private void SaveToDB(FormCollection form, int formId, int apid)
        {
            AppUserModel user = _service.GetAppUserByName(User.Identity.Name);

            // Existing answers are removed first, so the loop below writes the full set again and
            // a question missing from the post ends up with no stored answer.
            _service.DeleteFormAnswers(formId, apid);

            foreach (string key in form.AllKeys)
            {
                if (key.IndexOf("Question_") == 0)
                {
                    // Takes the part after the prefix: a key of Question_12 gives 12.
                    string qName = key.Split(new string[] { "Question_" }, StringSplitOptions.RemoveEmptyEntries)[0];

                    if (qName != null)
                    {
                        // Several values posted under one name arrive comma-joined, so 3,5 becomes
                        // two answers; empty pieces are dropped.
                        string[] ans = form[key].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        _service.SaveFormAnswers(formId, apid, qName, ans, user);
                    }
                    
                }
            }
        }

        private void SetAppointmentFormStatus(int apid, int formId, StudyStatus status)
        {

            AppUserModel user = _service.GetAppUserByName(User.Identity.Name);

            AppointmentModel app = _service.GetAppointment(apid);

            var af = app.AppointmentForms.Where(a=>a.FormId==formId).FirstOrDefault();
            // With no matching entry, the service is called with id 0.
            int appFormId = af != null ? af.AppointmentFormId : 0;
            _service.SetAppointmentFormStatus(appFormId , status.ToStatusInt(), user);

        }

    }
}

/*
 * Serves the study-visit screens: it lists a user's appointments over a date window, opens one
 * visit with its forms split by state, and offers JSON actions that look up drugs and record,
 * stop, change or delete a subject's medications and substances. Every public action requires the
 * Admin or AppUser role, and all data access goes through the single injected IStudyService. Index
 * and MyAppointments share the private MyAppointmentsSearch helper, which also sets view data for
 * the appointment views. The drug lookups form a chain: a category id selects classes, a class id
 * selects drug names, and the add actions take a drug id or name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Collections.ObjectModel;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Modules.Models.Study;
using Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions;
using Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm;
using Peldadex.ClinicalStudy.Base.Modules.Models.Medication;

namespace Peldadex.ClinicalStudy.Base.Web.Controllers
{
    public class StudyController : Controller
    {

        /// <summary>
        /// The controller's only dependency; every action reads and writes study data through it,
        /// and the controller keeps no other fields.
        /// </summary>
        private readonly IStudyService _service;

        public StudyController(IStudyService service)
        {
            _service = service;
        }

        [Authorize(Roles = "Admin,AppUser")]
        public ActionResult Index()
        {
            // The default window starts 24 hours before now and ends a day ahead, then the helper
            // moves that end to now's time of day plus eight hours. With now at 14:30 on day D,
            // the end bound becomes 22:30 on day D+1.
            var model = MyAppointmentsSearch(DateTime.Now.AddDays(-1), DateTime.Now.AddDays(+1), false);
            return View(model);
        }

        [Authorize(Roles = "Admin,AppUser")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult MyAppointments(DateTime from, DateTime to, bool? showForAll)
        {
            // The posted times of day for the end bound are discarded by the helper, and a null
            // showForAll counts as false.
            var model = MyAppointmentsSearch(from, to, showForAll);

            return View(model);
        }

        [Authorize(Roles = "Admin,AppUser")]
        public ActionResult Visit(int sid, int apid)
        {
            // mdl.Visit must be present, because its Name keys all three dictionaries below and is
            // compared with the first visit's name.
            var mdl = _service.GetAppointment(apid);
            // Each dictionary ends up with a single entry, keyed by this visit's name, which is
            // the shape the view receives.
            Dictionary<string, ICollection<StudyFormModel>> reqFormsDic = new Dictionary<string, ICollection<StudyFormModel>>();
            Dictionary<string, ICollection<StudyFormModel>> inProgressDic = new Dictionary<string, ICollection<StudyFormModel>>();
            Dictionary<string, ICollection<StudyFormModel>> completedDic = new Dictionary<string, ICollection<StudyFormModel>>();

            var visitName = mdl.Visit.Name;

            //There are three kinds of forms; Required, Completed and InProgress
            var inProgress = _service.GetAppointmentForms(mdl.AppointmentId, (int)StudyStatus.InProgress);
            inProgressDic.Add(visitName, inProgress);

            var completed = _service.GetAppointmentForms(mdl.AppointmentId, (int)StudyStatus.Completed);
            completedDic.Add(visitName, completed);

            // Called without a status, this gives the candidate list; the loop keeps only forms
            // whose FormId is in neither the in-progress nor the completed list. Example:
            // candidates A, B and C, with B in progress and C completed, leave only A.
            // SingleOrDefault throws if either list holds the same FormId twice.
            var req = _service.GetAppointmentForms(mdl.AppointmentId);
            var reqFrms = new Collection<StudyFormModel>();
            foreach (var reqFrm in req)
            {
                if (inProgress.Where(f => f.FormId == reqFrm.FormId).SingleOrDefault() == null &&
                    completed.Where(f => f.FormId == reqFrm.FormId).SingleOrDefault() == null)
                {
                    reqFrms.Add(reqFrm);
                }
            }
            reqFormsDic.Add(visitName, reqFrms);

            ViewBag.ReqFormsDictionary = reqFormsDic;
            ViewBag.InProgressFormsDictionary = inProgressDic;
            ViewBag.CompletedFormsDictionary = completedDic;
            // The substances are looked up by both the subject id from the route and the
            // appointment loaded above.
            ViewBag.AllSubstances = _service.GetSubjectSubstancesPerAppointment(sid, mdl.AppointmentId);
            ViewBag.VisitName = visitName;
            ViewBag.AppointmentId = apid;
            ViewBag.SubjectId = sid;
            // The first visit is recognised by comparing names, not ids.
            ViewBag.IsFirstVisit = (_service.GetFirstVisit().Name == visitName);
            ViewBag.MinNumOfDays = 7; //minimum number of days to wait before subsequent forms can be filed in
            // The visit page always allows submission, while MyAppointmentsSearch sets
            // CanSubmitForm to false for the appointment list.
            ViewBag.CanSubmitForm = true;
            return View(mdl);
        }

        [ValidateAntiForgeryToken]
        [Authorize(Roles = "Admin,AppUser")]
        public JsonResult GetPrescriptionDrugCategory()
        {
            // Json without JsonRequestBehavior.AllowGet rejects GET requests, and the antiforgery
            // check needs the token posted with the request, so callers must POST to this and the
            // other lookup actions.
            var categories = _service.GetDrugCategories();
            var categoryitems = new Collection<DrugCategoryModel>();

            // Each category is copied into a new model with only Name, id and Code, so the JSON
            // carries just those fields.
            foreach (var c in categories)
            {
                DrugCategoryModel categoryItem = new DrugCategoryModel
                {
                    Name = c.Name,
                    DrugCategoryId = c.DrugCategoryId,
                    Code = c.Code
                };
                categoryitems.Add(categoryItem);
            }
            return Json(categoryitems);
        }

        [Authorize(Roles = "Admin,AppUser")]
        [ValidateAntiForgeryToken]
        public JsonResult GetPrescriptionDrugClass(int categoryId)
        {
            var drugClasses = _service.GetDrugClasses(categoryId);

            var classItems = new Collection<DrugClassModel>();

            // The explicit DrugClassModel in the foreach casts each element, so the service's
            // items must be of that type. Each copy keeps only the name, category id and class id.
            foreach (DrugClassModel c in drugClasses)
            {
                DrugClassModel classItem = new DrugClassModel
                {
                    Name = c.Name,
                    DrugCategoryId = c.DrugCategoryId,
                    DrugClassId = c.DrugClassId
                };
                classItems.Add(classItem);
            }

            return Json(classItems);

        }

        [ValidateAntiForgeryToken]
        [Authorize(Roles = "Admin,AppUser")]
        public JsonResult GetPrescriptionDrugNames(int classId)
        {
            var drugs = _service.GetDrugsByClass(classId);

            var drugItems = new Collection<DrugModel>();

            // Each drug is reduced to its name, class, id and type before serialisation.
            foreach (var c in drugs)
            {
                DrugModel drugItem = new DrugModel
                {
                    Name = c.Name,
                    DrugClassId = c.DrugClassId,
                    DrugId = c.DrugId,
                    DrugTypeId = c.DrugTypeId
                };
                drugItems.Add(drugItem);
            }

            return Json(drugItems);
        }

        [Authorize(Roles = "Admin,AppUser")]
        [ValidateAntiForgeryToken]
        public JsonResult AddMedicationHistory(int subjectId, int appointmentId, int categoryId,
                int classId, int drugNameId, string dose, string doseUnit, DateTime startDate,
                DateTime? endDate, bool isBeforeStudy, int multipleTrialId, int durationUsedWeeks,
                int reasonStoppedId, int responseTypeId, int treatmentInducedId, string comments)
        {
            // IsCurrent and IsStopped both come from endDate alone. No end date marks the drug
            // current, and any end date marks it stopped, so exactly one of the two is true. Both
            // timestamps are taken in UTC.
            var newMed = new SubjectDrugModel()
            {
                AppointmentId = appointmentId,
                Comments = comments,
                CreatedOn = DateTime.UtcNow,
                Dosage = dose,
                DosageType = doseUnit,
                DosageFrequencyId = 18,
                DrugId = drugNameId,
                DurationUsed = durationUsedWeeks,
                EndDate = endDate,
                IsBeforeStudy = isBeforeStudy,
                IsChanged = false,
                IsCurrent = (endDate == null),
                IsStopped = (endDate != null),
                MultipleTrialsId = multipleTrialId,
                ReasonStoppedId = reasonStoppedId,
                ReasonTypeId = responseTypeId,
                StartDate = startDate,
                Status = StudyStatus.Active.ToStatusInt(),
                SubjectId = subjectId,
                TreatmentInducedId = treatmentInducedId,
                UpdatedOn = DateTime.UtcNow
            };


            // Whatever the service returns is serialised unchanged for the client.
            var subjectMedHistory = _service.AddSubjectMedicationHistory(newMed);


            return Json(subjectMedHistory);
        }



        [Authorize(Roles = "Admin,AppUser")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult AddSubstance(int subjectId, int appointmentId, string kind, string name, int dose,
                                            string unit, string comment, int frequencyId)
        {
            // The creator is found by the signed-in login name, and the looked-up UserName is
            // stored in Createdby rather than the raw identity name.
            var appUser = _service.GetAppUserByLoginName(User.Identity.Name);

            // The integer dose is stored as text, so a dose of 20 is saved as "20".
            var recSubstance = new RecreationalDrugOrSubstanceModel()
            {
                SubjectId = subjectId,
                AppointementId = appointmentId,
                Comments = comment,
                Unit = unit,
                Dose = dose.ToString(),
                Frequency = frequencyId,
                Name = name,
                Status = StudyStatus.Active.ToStatusInt(),
                Createdby = appUser.UserName,
                CreatedOn = DateTime.UtcNow,
                TypeName = kind
            };

            var result = _service.AddSubstance(recSubstance);
            return Json(result);
        }

        [Authorize(Roles = "Admin,AppUser")]
        [ValidateAntiForgeryToken]
        [HttpPost]
        public void DeleteSubjectsSubstance(int substanceId)
        {
            // Nothing is returned, so the response body gives the client no sign of the outcome.
            _service.DeleteSubstance(substanceId);
        }

        [Authorize(Roles = "Admin,AppUser")]
        [ValidateAntiForgeryToken]
        [HttpPost]
        public JsonResult FindDrugName(string name)
        {
            var result = _service.FindNonPsychoDrugsByName(name);
            return Json(result);
        }

        [Authorize(Roles = "Admin,AppUser")]
        [ValidateAntiForgeryToken]
        [HttpPost]
        public JsonResult AddSubjectNonSychotropicDrug(int subjectId, int appointmentId,int classId, string drugNameId,int dose, string doseUnit,
            DateTime startDate, DateTime? endDate, bool isBeforeStudy, string comments, int frequencyId)
        {
            // drugNameId carries a drug name, not an id. If the lookup by name finds nothing, a
            // new active drug of the non-psychotropic type is created under classId with that
            // name, and its returned id is used instead.
            var drug = _service.FindDrugByName(drugNameId);
            int id = 0;
            if (drug == null)
            {
                DrugModel newDrug = new DrugModel()
                {
                    DrugClassId = classId,
                    DrugTypeId = Peldadex.ClinicalStudy.Base.Modules.Common.Constants.NonPsychotropicDrugType,
                    Name = drugNameId,
                    CreatedOn = DateTime.UtcNow,
                    Description = "Over counter Non psychotropic drug",
                    Status = (int)DrugStatus.Active
                };
                id = _service.AddNewDrug(newDrug);
            }
            else
            {
                id = drug.DrugId;
            }

            // The dose is stored as text, and frequencyId comes from the caller. The current and
            // stopped flags follow endDate in the same way as in AddMedicationHistory.
            var subDrugModel = new SubjectDrugModel()
            {
                AppointmentId = appointmentId,
                SubjectId =  subjectId,
                Comments = comments,
                DrugId = id,
                Dosage = dose.ToString(),
                DosageType = doseUnit,
                StartDate = startDate,
                EndDate =  endDate,
                IsBeforeStudy = false,
                IsCurrent = (endDate == null),
                IsStopped = (endDate != null),
                UpdatedOn =  DateTime.UtcNow,
                CreatedOn = DateTime.UtcNow,
                Status = StudyStatus.Active.ToStatusInt(),
                DosageFrequencyId = frequencyId
            };

            var subjdrg = _service.AddSubjectDrug(subDrugModel);
            
            return Json(subjdrg);
            
        }

        [Authorize(Roles = "Admin,AppUser")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult AddPrescriptionDrug(int subjectId, int appointmentId, int classId, int drugNameId,
            int dose, string doseUnit, DateTime startDate, DateTime? endDate, bool isBeforeStudy, string comments, int frequencyId)
        {
            // Here drugNameId is an existing drug id and is stored directly, with no lookup or
            // creation, unlike the non-psychotropic path.
            var subDrugModel = new SubjectDrugModel()
            {
                AppointmentId = appointmentId,
                SubjectId = subjectId,
                Comments = comments,
                DrugId = drugNameId,
                Dosage = dose.ToString(),
                DosageType = doseUnit,
                StartDate = startDate,
                EndDate = endDate,
                IsBeforeStudy = false,
                IsCurrent = (endDate == null),
                IsStopped = (endDate != null),
                UpdatedOn = DateTime.UtcNow,
                CreatedOn = DateTime.UtcNow,
                Status = StudyStatus.Active.ToStatusInt(),
                DosageFrequencyId = frequencyId
            };
            var subjdrg = _service.AddSubjectDrug(subDrugModel);

            return Json(subjdrg);
        }

        [ValidateAntiForgeryToken]
        [Authorize(Roles = "Admin,AppUser")]
        [HttpPost]
        public void DeleteSubjectsPrescriptionDrug(int subjectDrugId)
        {
            _service.DeleteSubjectDrug(subjectDrugId);
        }

        [Authorize(Roles = "Admin,AppUser")]
        [ValidateAntiForgeryToken]
        [HttpPost]
        public JsonResult StopPrescriptionDrug(int subjectDrugId, DateTime stopDate)
        {
            // The stop date goes to the service as posted, and the service's result is returned as
            // JSON.
            var result = _service.StopPrescriptionDrug(subjectDrugId, stopDate);
            return Json(result);
        }

        [Authorize(Roles = "Admin,AppUser")]
        [ValidateAntiForgeryToken]
        [HttpPost]
        public JsonResult ChangePrescriptionDrugDose(int subjectDrugId, int dose, DateTime changeDate)
        {
            // This is a read-modify-write: the stored record is loaded, only Dosage, IsChanged and
            // UpdatedOn are changed, and the whole model is sent back, so other fields keep their
            // stored values. ToUniversalTime treats a date of Unspecified kind as local time.
            var subjectDrugModel = _service.GetSubjectsDrug(subjectDrugId);
            subjectDrugModel.Dosage = dose.ToString();
            subjectDrugModel.IsChanged = true;
            subjectDrugModel.UpdatedOn = changeDate.ToUniversalTime();
            var result = _service.EditSubjectsDrug(subjectDrugModel);
            return Json(result);
            
        }

        #region Helpers

        /// <summary>
        /// Builds the appointment list for Index and MyAppointments. It gets the site and user ids
        /// from the signed-in user, extends the end bound, and then raises each appointment that
        /// has an in-progress form to InProgress. Other appointments keep the status the service
        /// gave them.
        /// </summary>
        ICollection<AppointmentModel> MyAppointmentsSearch(DateTime from, DateTime to, bool? showForAll)
        {
            var userModel = _service.GetAppUserByName(User.Identity.Name);
            // Only an explicit true turns on show-for-all; null and false both leave it off.
            bool isShowForAllSubjects = showForAll == true;
            // reset the time so that time selection is pointless: the window ends eight hours after
            // the current time of day, counted from the chosen day (past midnight, on the next day)
            DateTime toDate = new DateTime(to.Year, to.Month, to.Day, DateTime.Now.Hour, DateTime.Now.Minute, 0).AddHours(8);

            // The bounds are the site's wall-clock times; the service converts them to UTC.
            var model = _service.FindAppointmentsForDates(from, toDate, userModel.SiteId, userModel.AppUserId, isShowForAllSubjects);
            
            // The status change is made on the returned models only; no call writes it back to the
            // service.
            foreach (var mdl in model)
            {
                // Only forms in InProgress status are counted, and a single such form is enough to
                // mark the whole appointment.
                var completedForms = mdl.AppointmentForms.Where(af => af.Status == StudyStatus.InProgress.ToStatusInt()).Count();

                if (completedForms > 0)
                {
                    mdl.Status = StudyStatus.InProgress.ToStatusInt();
                }
            }

            // ViewData shares its storage with ViewBag, so these values reach whichever view
            // renders the returned list, whether from Index or MyAppointments.
            ViewData["minNumOfDays"] = 7;
            ViewData["CanSubmitForm"] = false;
            return model;
        }

        

        #endregion
    }
}

/*
 * Serves as the single entry point for clinical-study operations: it forwards most calls to four
 * helper services (appointment, medication, subject, user) and handles appointment forms and form
 * answers itself through one unit of work. The delegating members pass their arguments through
 * unchanged and return the helpers' results as they are. The members that work directly on data
 * query the unit of work's sets and persist changes only when they call Commit. Saving answers
 * needs an appointment-form row, so SaveFormAnswers creates and commits that row first and then
 * attaches the answer rows to its key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Data.EF;
using Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration;
using Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions;
using Peldadex.ClinicalStudy.Base.Modules.Lookups;
using Peldadex.ClinicalStudy.Base.Modules.Models.Medication;
using Peldadex.ClinicalStudy.Base.Modules.Models.Study;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyVisit;
using Peldadex.ClinicalStudy.Base.Modules.Models.User;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services
{
    /// <summary>
    /// Facade over the helper services and the study data context, exposed through IStudyService.
    /// </summary>
    public class StudyService : IStudyService
    {
        /// <summary>
        /// Data context for every member that queries directly; it is created once per StudyService
        /// in the constructor and reached through the UnitOfWork property.
        /// </summary>
        private readonly IUnitOfWork _unitOfWork;

        /// <summary>
        /// The helper services are created by field initializers for each StudyService instance
        /// rather than supplied from outside.
        /// </summary>
        private readonly IAppointmentService _appointmentService = new AppointmentService();
        private readonly IMedicationService _medService = new MedicationService();
        private readonly ISubjectService _subjectService = new SubjectService();
        private readonly IUserService _userService = new UserService();

        public StudyService()
        {
            // Each StudyService opens its own SQL-backed unit of work, so two instances do not
            // share tracked changes through this field.
            _unitOfWork = new SqlUnitOfWork();
        }

        /// <summary>
        /// The direct-query members read the context through this virtual property rather than the
        /// field, so a subclass that overrides it redirects all of them.
        /// </summary>
        public virtual IUnitOfWork UnitOfWork
        {
            get { return _unitOfWork; }
        }

        /// <summary>
        /// The drug catalogue members from here on pass their arguments to the medication service
        /// and return its result unchanged.
        /// </summary>
        public virtual int AddNewDrug(DrugModel drug)
        {
            return _medService.AddNewDrug(drug);
        }

        public virtual void AddNewDrugCategory(DrugCategoryModel drugCategory)
        {
            _medService.AddNewDrugCategory(drugCategory);
        }

        public virtual void AddNewDrugClass(DrugClassModel drugClass)
        {
            _medService.AddNewDrugClass(drugClass);
        }

        public virtual ICollection<SubjectDrugModel> AddSubjectDrug(SubjectDrugModel subjectDrug)
        {
            return _medService.AddSubjectDrug(subjectDrug);
        }

        public virtual ICollection<SubjectDrugModel> AddSubjectMedicationHistory(SubjectDrugModel subjectDrug)
        {
            return _medService.AddSubjectMedicationHistory(subjectDrug);
        }

        public virtual ICollection<RecreationalDrugOrSubstanceModel> AddSubstance(RecreationalDrugOrSubstanceModel substance)
        {
            return _medService.AddSubstance(substance);
        }

        public virtual void DeleteDrug(int drugId)
        {
            _medService.DeleteDrug(drugId);
        }

        public virtual void DeleteDrugCategory(int drugCategoryId)
        {
            _medService.DeleteDrugCategory(drugCategoryId);
        }

        public virtual void DeleteDrugClass(int drugClassId)
        {
            _medService.DeleteDrugClass(drugClassId);
        }

        /// <summary>
        /// Removes every answer recorded for one form in one appointment; if no appointment-form
        /// row exists, nothing happens and no commit is made. SingleOrDefault throws if more than
        /// one row matches the pair.
        /// </summary>
        public virtual void DeleteFormAnswers(int formId, int apid)
        {
            var apptForm = UnitOfWork.AppointmentForms.Where(ap => ap.AppointmentId == apid 
                && ap.FormId == formId).SingleOrDefault();

            if (apptForm != null)
            {
                // Materialised with ToList before the loop, so the deletions do not change a query
                // that is still being enumerated.
                var answers = UnitOfWork.FormAnswers.Where(fa => fa.AppointmentFormId == apptForm.AppointmentFormId).ToList();
                foreach (var answer in answers)
                {
                    UnitOfWork.FormAnswers.DeleteObject(answer); 
                }
                // One commit after the loop makes the deletions of all answers a single save.
                UnitOfWork.Commit();
            }
        }

        public virtual void DeleteSubjectDrug(int subjectDrugId)
        {
            _medService.DeleteSubjectDrug(subjectDrugId);
        }

        public virtual void DeleteSubstance(int substanceId)
        {
            _medService.DeleteSubstance(substanceId);
        }

        public virtual ICollection<SubjectDrugModel> EditSubjectsDrug(SubjectDrugModel subjectDrug)
        {
            return _medService.EditSubjectsDrug(subjectDrug);
        }

        public virtual void EditSubstance(RecreationalDrugOrSubstanceModel substance)
        {
            _medService.EditSubstance(substance);
        }

        /// <summary>
        /// The date range, site and user filters, plus the optional showForAll flag, are applied by
        /// the appointment service.
        /// </summary>
        public virtual ICollection<AppointmentModel> FindAppointmentsForDates(DateTime from, DateTime to, int siteId,
                                                                              int appUserId, bool showForAll = false)
        {
            return _appointmentService.FindAppointmentsForDates(from, to, siteId, appUserId, showForAll);
        }

        public virtual DrugModel FindDrugByName(string drugName)
        {
            return _medService.FindDrugByName(drugName);
        }

        public virtual ICollection<DrugModel> FindNonPsychoDrugsByName(string drugName)
        {
            return _medService.FindNonPsychoDrugsByName(drugName);
        }

        /// <summary>
        /// Builds the appointment, attaches its subject, then appends the subject's drugs for this
        /// appointment. Those drugs come from two helper calls, flag true first and then flag
        /// false, so the true entries come first in SubjectDrugs.
        /// </summary>
        public virtual AppointmentModel GetAppointment(int appointmentId)
        {
            AppointmentModel appointment = _appointmentService.GetAppointment(appointmentId);
            appointment.Subject = _subjectService.GetSubject(appointment.SubjectId);

            // The list returned for the true flag doubles as the accumulator that the false-flag
            // results are added to.
            var medications = _subjectService.GetSubjectDrugPerAppointment(appointmentId, true);
            foreach (var medication in _subjectService.GetSubjectDrugPerAppointment(appointmentId, false))
                medications.Add(medication);

            foreach (var medication in medications)
                appointment.Subject.SubjectDrugs.Add(medication);

            return appointment;
        }

        /// <summary>
        /// Looks the row up by appointment and form together; SingleOrDefault throws if the pair
        /// matches more than one row.
        /// </summary>
        public virtual AppointmentFormModel GetAppointmentForm(int appointmentId, int formId)
        {
            var apptForm = UnitOfWork.AppointmentForms.Where(af => af.AppointmentId == appointmentId
                && af.FormId == formId).SingleOrDefault();
            return apptForm.ToAppointmentFormModel();
        }

        /// <summary>
        /// Same lookup as above, but by the appointment-form key alone.
        /// </summary>
        public virtual AppointmentFormModel GetAppointmentForm(int appointmentFormId)
        {
            return UnitOfWork.AppointmentForms.Where(af => af.AppointmentFormId == appointmentFormId).SingleOrDefault().ToAppointmentFormModel();
        }

        /// <summary>
        /// This status filter goes to the subject service, while the two overloads below go to the
        /// appointment service.
        /// </summary>
        public virtual ICollection<StudyFormModel> GetAppointmentForms(int appointmentId, int? status)
        {
            return _subjectService.GetAppointmentForms(appointmentId, status);
        }

        public virtual ICollection<StudyFormModel> GetAppointmentFormsAll(int appointmentId)
        {
            return _appointmentService.GetAppointmentFormsAll(appointmentId);
        }

        public virtual ICollection<StudyFormModel> GetAppointmentFormsForStatus(int appointmentId, int statusId)
        {
            return _appointmentService.GetAppointmentFormsForStatus(appointmentId, statusId);
        }

        public virtual AppUserModel GetAppUser(int appUserId)
        {
            return _userService.GetUser(appUserId);
        }

        /// <summary>
        /// Same call as GetAppUserByName; both resolve the user through FindUserByName.
        /// </summary>
        public virtual AppUserModel GetAppUserByLoginName(string userName)
        {
            return _userService.FindUserByName(userName);
        }

        public virtual AppUserModel GetAppUserByName(string userName)
        {
            return _userService.FindUserByName(userName);
        }

        public virtual DrugModel GetDrug(int drugId)
        {
            return _medService.GetDrug(drugId);
        }

        public virtual ICollection<DrugCategoryModel> GetDrugCategories()
        {
            return _medService.GetDrugCategories();
        }

        public virtual DrugCategoryModel GetDrugCategory(int categoryId)
        {
            return _medService.GetDrugCategory(categoryId);
        }

        public virtual DrugClassModel GetDrugClass(int drugClassId)
        {
            return _medService.GetDrugClass(drugClassId);
        }

        /// <summary>
        /// Identical to GetDrugClassesForCategory; both forward to the same medication-service
        /// method.
        /// </summary>
        public virtual ICollection<DrugClassModel> GetDrugClasses(int categoryId)
        {
            return _medService.GetDrugClassesForCategory(categoryId);
        }

        public virtual ICollection<DrugClassModel> GetDrugClassesForCategory(int categoryId)
        {
            return _medService.GetDrugClassesForCategory(categoryId);
        }

        public virtual ICollection<DrugModel> GetDrugsByClass(int classId)
        {
            return _medService.GetDrugsByClass(classId);
        }

        /// <summary>
        /// Paged overload: totalCount is passed by ref so the medication service can report the
        /// unpaged total; the defaults request the first page of 20 drugs.
        /// </summary>
        public virtual ICollection<DrugModel> GetDrugsByClass(int classId, ref int totalCount,
                                                              int pageIndex = 0, int pageSize = 20)
        {
            return _medService.GetDrugsByClass(classId, ref totalCount, pageIndex, pageSize);
        }

        public virtual VisitModel GetFirstVisit()
        {
            // Picks the visit with the lowest SortOrder among those matching the fixed filter,
            // with the lowest VisitId breaking ties. First throws InvalidOperationException when
            // no visit matches.
            var visit = UnitOfWork.Visits.Where(v => v.DayFrom == 0 && v.DayTo == 0 && v.ArmId == 1 && v.Status == 1).OrderBy(v => v.SortOrder).ThenBy(v => v.VisitId).First();
            return visit.ToVisitModel();
        }

        /// <summary>
        /// The inner join with Questions limits answers to questions that belong to formId; an
        /// answer whose question row is missing is dropped.
        /// </summary>
        public virtual ICollection<FormAnswerModel> GetFormAnswers(int formId, int appointmentFormId)
        {
            var answers = UnitOfWork.FormAnswers.Join(UnitOfWork.Questions,
                                                        fa => fa.QuestionId,
                                                        q => q.QuestionId,
                                                        (fa, q) => new { fa, q }).Where(h => h.q.FormId == formId
                                                            && h.fa.AppointmentFormId == appointmentFormId)
                                                            .Select(h => h.fa).ToList();
            
            // Mapping to models runs in memory after ToList, not inside the database query.
            return answers.Select(fa => fa.ToFormAnswerModel()).ToList();
        }

        /// <summary>
        /// Same join as the two-argument overload, further restricted to one question's answer
        /// rows.
        /// </summary>
        public virtual ICollection<FormAnswerModel> GetFormAnswers(int formId, int appointmentFormId, int questionId)
        {
            var answers = UnitOfWork.FormAnswers.Join(UnitOfWork.Questions,
                                                        fa => fa.QuestionId,
                                                        q => q.QuestionId,
                                                        (fa, q) => new { fa, q }).Where(h => h.q.FormId == formId
                                                            && h.fa.AppointmentFormId == appointmentFormId && h.fa.QuestionId == questionId)
                                                            .Select(h => h.fa).ToList();

            return answers.Select(fa => fa.ToFormAnswerModel()).ToList();
        }

        /// <summary>
        /// Loads the form by key, maps it, and copies the entity's Questions collection onto the
        /// model.
        /// </summary>
        public virtual StudyFormModel GetFormWithAnswers(int formId, int subjectId)
        {
            var form = UnitOfWork.Forms.Where(f => f.FormId == formId);
            var frm = form.SingleOrDefault();
            var ret = frm.ToFormModel();
            // The Questions copy runs only when the form was found.
            if (frm != null)
                ret.Questions = frm.Questions;
            return ret;
        }

        public virtual ICollection<SubjectModel> GetSubjectsForDrug(int drugId)
        {
            return _medService.GetSubjectsForDrug(drugId);
        }

        public virtual ICollection<RecreationalDrugOrSubstanceModel> GetSubjectSubstancesPerAppointment(int subjectId, int appointmentId)
        {
            return _subjectService.GetSubjectSubstancesPerAppointment(subjectId, appointmentId);
        }

        public virtual ICollection<RecreationalDrugOrSubstanceModel> GetSubstances(int subjectId)
        {
            return _medService.GetSubstances(subjectId);
        }

        /// <summary>
        /// Records one question's answers for a form in an appointment, creating the
        /// appointment-form row in InProgress status on first use. Existing answers are left in
        /// place; DeleteFormAnswers is the member in this class that removes them. questionId goes
        /// through int.Parse, so a non-numeric value throws FormatException before any answer is
        /// added.
        /// </summary>
        public virtual void SaveFormAnswers(int formId, int apid, string questionId, string[] answers, AppUserModel appUser)
        {
            var apptForm = UnitOfWork.AppointmentForms.Where(ap => ap.AppointmentId == apid
                && ap.FormId == formId).SingleOrDefault();

            if (apptForm == null)
            {
                apptForm = new AppointmentForm {
                    FormId = formId,
                    AppointmentId = apid,
                    Status = StudyStatus.InProgressStatus.ToStatusInt(),
                    CreatedOn = DateTime.UtcNow,
                    CreatedBy = appUser.UserName
                };
                // Committed at once so that the new row's store-assigned AppointmentFormId is
                // available to the answer rows built next.
                UnitOfWork.AppointmentForms.AddObject(apptForm);
                UnitOfWork.Commit();
            }

            // This object is used only on the text branch; the choice branch builds a new
            // FormAnswer for each submitted id.
            var frmAnswer = new FormAnswer
                                {
                                    AppointmentFormId = apptForm.AppointmentFormId,
                                    CreatedOn = DateTime.UtcNow,
                                    UpdatedOn = DateTime.UtcNow,
                                    QuestionId = int.Parse(questionId)
                                };

            // If the question does not exist, no answer is added, but the final commit still runs.
            var question = UnitOfWork.Questions.Where(q => q.QuestionId == frmAnswer.QuestionId).SingleOrDefault();
            if (question != null)
            {
                // A question counts as free text when a lookup entry whose Text contains "text" or
                // "date" (ignoring case) has a Value equal, as a string, to the question's
                // QuestionTypeId. SingleOrDefault throws if two such entries share that value.
                bool isTextAnswer = FormsLookup.QuestionTypeLookup.Where(qt => qt.Text.ToLower().Contains("text")
                    || qt.Text.ToLower().Contains("date")).SingleOrDefault(v => v.Value.ToString() == question.QuestionTypeId.ToString()) != null;

                if (isTextAnswer)
                {
                    // Free-text answers point at the question's first Answer row, which supplies
                    // the AnswerId.
                    var freeAnswer = UnitOfWork.Answers.Where(a => a.QuestionId == frmAnswer.QuestionId).FirstOrDefault();
                    if (freeAnswer != null) 
                        frmAnswer.AnswerId = freeAnswer.AnswerId;
                    // Only the first submitted string is stored: for ["abc","def"] the
                    // FreeTextAnswer is "abc", and an empty array stores null.
                    frmAnswer.FreeTextAnswer = answers.Count() > 0 ? answers[0] : null;
                    // Without an Answer row AnswerId stays 0, so the text answer is not saved.
                    if (frmAnswer.AnswerId > 0) UnitOfWork.FormAnswers.AddObject(frmAnswer);
                }
                else
                {
                    // Each submitted string is an answer id and becomes its own row: ["3","0","7"]
                    // adds rows for 3 and 7, and "0" is skipped by the positive-id check.
                    foreach (var ans in answers)
                    {
                        int chosenAnswerId = int.Parse(ans);
                        frmAnswer = new FormAnswer
                                        {
                                            AppointmentFormId = apptForm.AppointmentFormId,
                                            CreatedOn = DateTime.UtcNow,
                                            UpdatedOn = DateTime.UtcNow,
                                            QuestionId = int.Parse(questionId),
                                            AnswerId = chosenAnswerId
                                        };
                        if (frmAnswer.AnswerId > 0) UnitOfWork.FormAnswers.AddObject(frmAnswer);
                    }
                }
            }

            // A single commit saves all answer rows added above.
            UnitOfWork.Commit();
        }

        /// <summary>
        /// Sets the status and stamps UpdatedOn in UTC and UpdatedBy with the caller's user name;
        /// an unknown id is ignored without error.
        /// </summary>
        public virtual void SetAppointmentFormStatus(int appointmentFormId, int status, AppUserModel appUser)
        {
            var apptForm = UnitOfWork.AppointmentForms.Where(af => af.AppointmentFormId == appointmentFormId).SingleOrDefault();
            if (apptForm != null)
            {
                apptForm.Status = status;
                apptForm.UpdatedOn = DateTime.UtcNow;
                apptForm.UpdatedBy = appUser.UserName;
                UnitOfWork.Commit();
            }
        }

        /// <summary>
        /// The stop date is handled by the medication service, which returns a collection of
        /// subject-drug models.
        /// </summary>
        public virtual ICollection<SubjectDrugModel> StopPrescriptionDrug(int subjectDrugId, DateTime stopDate)
        {
            return _medService.StopPrescriptionDrug(subjectDrugId, stopDate);
        }

        /// <summary>
        /// Unlike most members here, this and EditDrugName are not virtual, so subclasses cannot
        /// override them.
        /// </summary>
        public SubjectDrugModel GetSubjectsDrug(int subjectDrugId)
        {
            return _medService.GetSubjectsDrug(subjectDrugId);
        }

        public void EditDrugName(int drugId, string name)
        {
            _medService.EditDrugName(drugId, name);
        }
    }
}

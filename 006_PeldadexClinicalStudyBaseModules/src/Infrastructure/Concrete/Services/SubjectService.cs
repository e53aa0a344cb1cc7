/*
 * Manages study subjects: it creates and updates them through stored procedures, reads them with
 * their appointments, drug and substance records, and edits alternative numbers, appointments and
 * subject-visit links through the unit-of-work sets, saving each change with Commit. One unit of
 * work is created per instance and shared by all its methods. Form, user, site, first-visit and
 * time-zone requests are passed on to other services, which are built fresh on each call.
 * Remapping a subject's visits first removes and commits the old links, then adds and commits the
 * new ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Data.EF;
using Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions;
using Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudySite;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyVisit;
using Peldadex.ClinicalStudy.Base.Modules.Models.User;
using Peldadex.ClinicalStudy.Base.Modules.Models.Study;
using Peldadex.ClinicalStudy.Base.Modules.Models.Medication;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services
{
    public class SubjectService : ISubjectService
    {
        /// <summary>
        /// Made in the constructor and never replaced; loaded entities and pending changes stay in
        /// it until a method calls Commit.
        /// </summary>
        readonly IUnitOfWork _unitOfWork;

        public SubjectService()
        {
            _unitOfWork = new SqlUnitOfWork();
        }


        #region ISubjectService

        /// <summary>
        /// Virtual, so a subclass can supply another unit of work; CreateSubject, UpdateSubject and
        /// the stored-procedure read in GetSubject use the field directly and so ignore an
        /// override.
        /// </summary>
        public virtual IUnitOfWork UnitOfWork
        {
            get
            {
                return _unitOfWork;
            }
        }

        /// <summary>
        /// The procedure's first result is taken as the new id; with no result the method returns
        /// null, otherwise it reloads the subject through GetSubject so the returned model also
        /// carries its appointments, substances and drugs.
        /// </summary>
        public virtual SubjectModel CreateSubject(SubjectModel subject)
        {
            var subjectId = _unitOfWork.Context.uspSubjectInsert(subject.SiteId,
                subject.Nickname, subject.FamilyId,
                subject.Notes, subject.NIMHID, subject.Gender, subject.YearBorn, subject.Status,
                subject.SortOrder, subject.FirstName, subject.LastName, subject.DateOfBirth).FirstOrDefault();

            if (subjectId.HasValue)
                return GetSubject((int)subjectId.Value);
            else
                return null;
        }

        public virtual void UpdateSubject(SubjectModel subject)
        {
            // SubjectId selects the row to change; the procedure runs at once, and no Commit
            // follows.
            _unitOfWork.Context.uspSubjectUpdate(subject.SubjectId, subject.SiteId, subject.Nickname, subject.FamilyId, subject.Notes,
                subject.NIMHID, subject.Gender, subject.YearBorn, subject.Status, subject.SortOrder, subject.FirstName,
                subject.LastName, subject.DateOfBirth);
        }

        public virtual SubjectModel GetSubject(int subjectId)
        {
            // The subject row comes from a stored procedure, while the three collections below are
            // queried from the unit-of-work sets by the same id.
            Subject sub = _unitOfWork.Context.uspGetSubjectById(subjectId).FirstOrDefault();
            SubjectModel s = sub.ToSubjectModel();
            s.Appointments = UnitOfWork.Appointments.Where(appt => appt.SubjectId == subjectId).ToList();
            s.RecreationalDrugOrSubstances = UnitOfWork.RecreationalDrugOrSubstances.Where(subst => subst.SubjectId == subjectId).ToList();
            s.SubjectDrugs = UnitOfWork.SubjectDrugs.Where(dr => dr.SubjectId == subjectId).ToList();
            return s;
        }

        public virtual ICollection<SubjectModel> GetSiteSubjects(int siteId)
        {
            // Only subjects whose Status equals Status.Activate are returned; the query runs at
            // ToList and the model conversion happens in memory.
            return UnitOfWork.Subjects.Where(sub => sub.SiteId == siteId && sub.Status == (int)Status.Activate).ToList().ToSubjectModelList();
        }

        public virtual ICollection<SubjectModel> GetAppUserSubjects(int appUserId)
        {
            // The join yields one subject per matching appointment, so a user with three
            // appointments for one subject gets that subject three times.
            var subjs = UnitOfWork.Appointments
                            .Join(UnitOfWork.Subjects, ap => ap.SubjectId, s => s.SubjectId, (ap, s) => new { ap, s })
                            .Where(ap => ap.ap.AppUserId == appUserId)
                            .Select(ap => ap.s);

            return subjs.ToList().ToSubjectModelList();
        }

        public virtual ICollection<SubjectAltNumberModel> GetSubjectAlternativeNumbers(int subjectId)
        {
            var numbers = UnitOfWork.SubjectAltNumbers.Where(alt => alt.SubjectId == subjectId).ToList();

            return numbers.Select(num => num.ToSubjectAltNumberModel()).ToList();
        }

        public virtual void AddAlternativeNumber(SubjectAltNumberModel altNumModel)
        {
            var alt = altNumModel.ToSubjectAltNumber();
            UnitOfWork.SubjectAltNumbers.AddObject(alt);
            UnitOfWork.Commit();
        }

        public virtual void UpdateAlternativeNumber(SubjectAltNumberModel altNum)
        {
            // First throws InvalidOperationException when no alternative number has this id; only
            // AltId, Description and Comment are copied, and UpdatedOn is stamped in UTC.
            var num = UnitOfWork.SubjectAltNumbers.Where(anb => anb.SubjectAltNumberId == altNum.SubjectAltNumberId).First();

            num.AltId = altNum.AltId;
            num.Description = altNum.Description;
            num.Comment = altNum.Comment;
            num.UpdatedOn = DateTime.UtcNow;

            UnitOfWork.Commit();
        }

        public virtual void DeleteAlternativeNumber(int subjectAltNumberId)
        {
            // As in UpdateAlternativeNumber, a missing id makes First throw before anything is
            // deleted.
            var alt = UnitOfWork.SubjectAltNumbers.Where(anb => anb.SubjectAltNumberId == subjectAltNumberId).First();

            UnitOfWork.SubjectAltNumbers.DeleteObject(alt);

            UnitOfWork.Commit();
        }

        public virtual ICollection<SubjectModel> FindSubjects(int siteId, string firstName, string lastName)
        {
            // The site id goes to the procedure, and its rows are then filtered by SiteId again in
            // memory, so only that site's subjects come back.
            var matchList = UnitOfWork.Context.uspSubjectFindByFirstLastName(siteId, firstName, lastName).ToList();
            var returnList = matchList.Where(s => s.SiteId == siteId).ToList();

            return returnList.Select(s => s.ToSubjectModel()).ToList();
        }

        public virtual ICollection<StudyFormModel> GetAppointmentForms(int appointmentId, int? status)
        {
            IAppointmentService appService = new AppointmentService();
            // With no status every form of the appointment is returned; otherwise only forms with
            // that status value.
            if (!status.HasValue)
            {
                return appService.GetAppointmentFormsAll(appointmentId);
            }
            else
                return appService.GetAppointmentFormsForStatus(appointmentId, status.Value);
        }

        /// <summary>
        /// This and the next four methods each build a new service on every call and return its
        /// answer unchanged.
        /// </summary>
        public virtual AppUserModel GetAppUserByLoginName(string userName)
        {
            IUserService userService = new UserService();
            return userService.FindUserByName(userName);
        }

        public virtual SiteModel GetSite(int siteId)
        {
            ISiteService siteService = new SiteService();
            return siteService.GetSite(siteId);
        }

        public virtual VisitModel GetFirstVisit()
        {
            IStudyService studyService = new StudyService();
            return studyService.GetFirstVisit();
        }

        public virtual DateTime ConvertTimeFromUTC(int appUserId, DateTime universalTime)
        {
            IApplicationService appService = new ApplicationService();
            return appService.ConvertTimeFromUTC(appUserId, universalTime);
        }

        public virtual DateTime ConvertTimeToUTC(int appUserId, DateTime sourceTime)
        {
            IApplicationService appService = new ApplicationService();
            return appService.ConvertTimeToUTC(appUserId, sourceTime);
        }

        /// <summary>
        /// The subjectId argument overrides any subject id in the model, and both timestamps are
        /// set to UTC now before the single Commit.
        /// </summary>
        public virtual AppointmentModel CreateAppointment(int subjectId, AppointmentModel appointment)
        {
            if (appointment == null)
                throw new ArgumentNullException("appointment");

            var appt = appointment.ToAppointment();

            appt.CreatedOn = DateTime.UtcNow;
            appt.UpdatedOn = DateTime.UtcNow;
            appt.SubjectId = subjectId;

            UnitOfWork.Appointments.AddObject(appt);

            UnitOfWork.Commit();

            return appt.ToAppointmentModel();
        }

        /// <summary>
        /// Single throws when no subject has the id, before any appointment is added; all
        /// appointments are then saved by one Commit after the loop, and an empty sequence adds
        /// nothing.
        /// </summary>
        public void CreateAppointmentWithSequence(int subjectId, ICollection<AppointmentModel> followingSequence)
        {
            // Every appointment in the sequence starts as not started, whatever status the
            // incoming model carries; only visit, times and staff member are copied, and the
            // site is the subject's.
            var siteId = UnitOfWork.Subjects.Where(s => s.SubjectId == subjectId).Select(s => s.SiteId).Single();
            foreach (var app in followingSequence)
            {
                var appointment = new Appointment()
                {
                    VisitId = app.VisitId,
                    SubjectId = subjectId,
                    SiteId = siteId,
                    StartTime = app.StartTime,
                    EndTime = app.EndTime,
                    Status = StudyStatus.NotStartedStatus.ToStatusInt(),
                    CreatedOn = DateTime.UtcNow,
                    UpdatedOn = DateTime.UtcNow,
                    AppUserId = app.AppUserId
                };
                UnitOfWork.Appointments.AddObject(appointment);
            }
            UnitOfWork.Commit();
        }

        public virtual ICollection<SubjectDrugModel> GetSubjectDrugs(int subjectId)
        {
            var suDrugs = UnitOfWork.SubjectDrugs.Where(sd => sd.SubjectId == subjectId).ToList();
            return suDrugs.Select(d => d.ToSubjectDrugModel()).ToList();
        }

        public virtual ICollection<RecreationalDrugOrSubstanceModel> GetSubjectSubstancesAll(int subjectId)
        {
            var suSubs = UnitOfWork.RecreationalDrugOrSubstances.Where(s => s.SubjectId == subjectId).ToList();
            return suSubs.ToSubstanceModelList();
        }

        public virtual ICollection<RecreationalDrugOrSubstanceModel> GetSubjectSubstancesPerAppointment(int subjectId, int appointmentId)
        {
            // Matches on both subject and appointment, so a substance record from another
            // subject's appointment with the same id is excluded.
            var suSubs = UnitOfWork.RecreationalDrugOrSubstances.Where(s => s.SubjectId == subjectId && s.AppointementId == appointmentId).ToList();
            return suSubs.ToSubstanceModelList();
        }

        public virtual ICollection<SubjectDrugModel> GetSubjectDrugPerAppointment(int appointmentId, bool isHistoryDrug = false)
        {
            // With the default false, only drugs not flagged IsBeforeStudy are returned; passing
            // true returns the pre-study history drugs instead.
            var suDrugs = UnitOfWork.SubjectDrugs.Where(sd => sd.AppointmentId == appointmentId && sd.IsBeforeStudy == isHistoryDrug).ToList();
            return suDrugs.Select(d => d.ToSubjectDrugModel()).ToList();
        }

        public void MapAvailableSubjectVisits(int subjectId, ICollection<int> visitMap)
        {
            // A missing subject gives null; the old links are still cleared below, but no new ones
            // are added.
            var sub = UnitOfWork.Subjects.Where(s => s.SubjectId == subjectId).SingleOrDefault();

            // Clearing first makes the call replace the mapping rather than extend it; the clear
            // commits on its own, so it stays saved even if the additions below fail.
            ClearSubjectAvailableVisitMap(subjectId);

            foreach (var id in visitMap)
            {
                // A visit id with no matching visit gives null, which is passed to Add as it is.
                var vis = UnitOfWork.Visits.Where(v => v.VisitId == id).SingleOrDefault();
                if (sub != null) sub.Visits.Add(vis);
            }

            UnitOfWork.Commit();
        }

        public void ClearSubjectAvailableVisitMap(int subjectId)
        {
            // Finds every visit linked to the subject; an unlinked subject gives an empty list,
            // and the Commit then saves no changes.
            var visits = UnitOfWork.Visits.Where(v => v.Subjects.Any(s => s.SubjectId == subjectId)).ToList();

            // Only the subject's links to the visits go; the visits themselves are shared.
            foreach (var v in visits)
            {
                // The match exists because the query above selected only visits linked to this
                // subject.
                v.Subjects.Remove(v.Subjects.First(s => s.SubjectId == subjectId));
            }
            UnitOfWork.Commit();

        }

        public ICollection<VisitStepVisitSequenceModel> GetVisitStepVisitsSequence(int stepId)
        {
            var sequences = UnitOfWork.VisitStepVisitSequences.Where(vs => vs.VisitStepId == stepId).ToList();

            return sequences.ToVisitStepModelList();
        }

        public ICollection<int> GetVisitStepAvailableVisitsMap(int stepId)
        {
            // A visit counts only through a step link whose IsActive is true; inactive links to
            // the step are ignored.
            var visits = UnitOfWork.Visits.Where(v => v.VisitSteps.Any(s => s.VisitStepId == stepId && s.IsActive)).ToList();

            return visits.Select(v => v.VisitId).ToList();
        }

        #endregion
    }
}

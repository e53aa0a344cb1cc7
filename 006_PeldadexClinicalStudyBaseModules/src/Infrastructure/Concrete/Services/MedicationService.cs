/*
 * Reads and writes a clinical study's medication data: a catalogue of drug categories, classes and
 * drugs; each subject's drug records, split by IsBeforeStudy into in-study drugs and medication
 * history; and each subject's recreational substances. Each service instance makes one
 * SqlUnitOfWork in its constructor, and every method reaches the data through the UnitOfWork
 * property. Write methods convert the incoming model to an entity or change a tracked entity, then
 * call Commit before returning. Several of them then query the subject's records again and return
 * them as models, so the caller gets the stored state after the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Data.EF;
using Peldadex.ClinicalStudy.Base.Modules.Common;
using Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using Peldadex.ClinicalStudy.Base.Modules.Models.Medication;
using Peldadex.ClinicalStudy.Base.Modules.Models.User;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services
{
    public class MedicationService : IMedicationService, IStudyServiceBase
    {
        /// <summary>
        /// The only state of the service; every query and commit of one instance goes through this
        /// single unit of work.
        /// </summary>
        private readonly SqlUnitOfWork _unitOfWork;

        public MedicationService()
        {
            this._unitOfWork = new SqlUnitOfWork();
        }

        /// <summary>
        /// Methods use this virtual property rather than the field, so a subclass that overrides it
        /// changes where every method reads and writes.
        /// </summary>
        public virtual IUnitOfWork UnitOfWork
        {
            get { return this._unitOfWork; }
        }

        /// <summary>
        /// The model is converted with ToDrug before it is added. DrugId is read only after Commit
        /// has stored the row.
        /// </summary>
        public virtual int AddNewDrug(DrugModel drug)
        {
            var newDrug = drug.ToDrug();
            UnitOfWork.Drugs.AddObject(newDrug);
            UnitOfWork.Commit();
            // The new drug is a plain object that loads nothing lazily (its class, say); detached,
            // later reads of it get the stored drug. The id is the one the database gave it.
            UnitOfWork.DbContext.Detach(newDrug);
            return newDrug.DrugId;
        }

        public virtual void AddNewDrugCategory(DrugCategoryModel drugCategoryModel)
        {
            UnitOfWork.DrugCategories.AddObject(drugCategoryModel.ToDrugCategory());
            UnitOfWork.Commit();
        }

        public virtual void AddNewDrugClass(DrugClassModel drugClassModel)
        {
            UnitOfWork.DrugClasses.AddObject(drugClassModel.ToDrugClass());
            UnitOfWork.Commit();
        }

        /// <summary>
        /// Only the subject's records with IsBeforeStudy false come back, so the new record is in
        /// the list only if ToSubjectDrug left that flag false.
        /// </summary>
        public virtual ICollection<SubjectDrugModel> AddSubjectDrug(SubjectDrugModel subjectDrug)
        {
            var subjectDrugToAdd = subjectDrug.ToSubjectDrug();
            UnitOfWork.SubjectDrugs.AddObject(subjectDrugToAdd);
            UnitOfWork.Commit();

            return (from sd in UnitOfWork.SubjectDrugs
                    where sd.SubjectId == subjectDrug.SubjectId && sd.IsBeforeStudy == false
                    select sd).ToList().ToSubjectDrugModelList();
        }

        /// <summary>
        /// The same as AddSubjectDrug except for the filter: the list holds the subject's records
        /// with IsBeforeStudy true.
        /// </summary>
        public virtual ICollection<SubjectDrugModel> AddSubjectMedicationHistory(SubjectDrugModel subjectDrug)
        {
            var subjectDrugToAdd = subjectDrug.ToSubjectDrug();
            UnitOfWork.SubjectDrugs.AddObject(subjectDrugToAdd);
            UnitOfWork.Commit();

            return (from sd in UnitOfWork.SubjectDrugs
                    where sd.SubjectId == subjectDrug.SubjectId && sd.IsBeforeStudy == true
                    select sd).ToList().ToSubjectDrugModelList();
        }

        /// <summary>
        /// Returns all of the subject's substances across every appointment, not only those of the
        /// new record's appointment.
        /// </summary>
        public virtual ICollection<RecreationalDrugOrSubstanceModel> AddSubstance(RecreationalDrugOrSubstanceModel substance)
        {
            var substanceToAdd = substance.ToSubstance();
            UnitOfWork.RecreationalDrugOrSubstances.AddObject(substanceToAdd);
            UnitOfWork.Commit();

            return (from s in UnitOfWork.RecreationalDrugOrSubstances
                    where s.SubjectId == substance.SubjectId
                    select s).ToList().ToSubstanceModelList();
        }

        /// <summary>
        /// SingleOrDefault throws if more than one drug has the id; the delete is stored by Commit.
        /// </summary>
        public virtual void DeleteDrug(int drugId)
        {
            var drug = UnitOfWork.Drugs.Where(d => d.DrugId == drugId).SingleOrDefault();
            UnitOfWork.Drugs.DeleteObject(drug);
            UnitOfWork.Commit();
        }

        public virtual void DeleteDrugCategory(int drugCategoryId)
        {
            var drugCategory = UnitOfWork.DrugCategories.Where(d => d.DrugCategoryId == drugCategoryId).SingleOrDefault();
            UnitOfWork.DrugCategories.DeleteObject(drugCategory);
            UnitOfWork.Commit();
        }

        public virtual void DeleteDrugClass(int drugClassId)
        {
            var drugClass = UnitOfWork.DrugClasses.Where(d => d.DrugClassId == drugClassId).SingleOrDefault();
            UnitOfWork.DrugClasses.DeleteObject(drugClass);
            UnitOfWork.Commit();
        }

        /// <summary>
        /// Unlike the other deletes, this one takes the first match through FirstOrDefault and does
        /// not check for a second record with the same id.
        /// </summary>
        public virtual void DeleteSubjectDrug(int subjectDrugId)
        {
            var sDrug = UnitOfWork.SubjectDrugs.Where(sd => sd.SubjectDrugId == subjectDrugId).FirstOrDefault();
            UnitOfWork.SubjectDrugs.DeleteObject(sDrug);
            UnitOfWork.Commit();
        }

        public virtual void DeleteSubstance(int substanceId)
        {
            var substance = UnitOfWork.RecreationalDrugOrSubstances.Where(s => s.RecreationalDrugOrSubstanceId == substanceId).SingleOrDefault();
            UnitOfWork.RecreationalDrugOrSubstances.DeleteObject(substance);
            UnitOfWork.Commit();
        }

        /// <summary>
        /// The returned list has every record of the subject, in-study and history alike, because
        /// the query does not filter on IsBeforeStudy.
        /// </summary>
        public virtual ICollection<SubjectDrugModel> EditSubjectsDrug(SubjectDrugModel subjectDrug)
        {
            // Only UpdatedOn, Dosage, IsCurrent and IsChanged are copied onto the stored record;
            // every other field of the model is ignored.
            var subjDrug = UnitOfWork.SubjectDrugs.Where(sd => sd.SubjectDrugId == subjectDrug.SubjectDrugId).FirstOrDefault();
            if (subjDrug != null)
            {
                subjDrug.UpdatedOn = subjectDrug.UpdatedOn;
                subjDrug.Dosage = subjectDrug.Dosage;
                subjDrug.IsCurrent = subjectDrug.IsCurrent;
                subjDrug.IsChanged = subjectDrug.IsChanged;
            }

            // Commit runs even when no record matched; the list is then the subject's unchanged
            // records.
            UnitOfWork.Commit();

            var result = (from sd in UnitOfWork.SubjectDrugs
                          where sd.SubjectId == subjectDrug.SubjectId
                          select sd).ToList();

            return result.ToSubjectDrugModelList();
        }
        
        /// <summary>
        /// The tracked entity is passed by ref to Util.CopyFromModel, and whatever it sets there is
        /// saved by the Commit that follows.
        /// </summary>
        public virtual void EditSubstance(RecreationalDrugOrSubstanceModel substance)
        {
            var substanceToEdit = UnitOfWork.RecreationalDrugOrSubstances.Where(s => s.RecreationalDrugOrSubstanceId == substance.RecreationalDrugOrSubstanceId).SingleOrDefault();
            Util.CopyFromModel(substance, ref substanceToEdit);
            UnitOfWork.Commit();
        }

        public virtual DrugModel FindDrugByName(string drugName)
        {
            // The name must match exactly; SingleOrDefault throws if two drugs share that name, and
            // no match gives null.
            var drug = UnitOfWork.Drugs.Where(d => d.Name.Equals(drugName)).SingleOrDefault();
            return drug == null ? null : drug.ToDrugModel();
        }

        /// <summary>
        /// Matches names by prefix and only in class Constants.DefaultNonPsychotropicClass: "Asp"
        /// finds "Aspirin" in that class but not a drug in any other class. The result has no set
        /// order.
        /// </summary>
        public virtual ICollection<DrugModel> FindNonPsychoDrugsByName(string drugName)
        {
            return (from d in UnitOfWork.Drugs
                    where d.Name.StartsWith(drugName)
                        && d.DrugClassId == Constants.DefaultNonPsychotropicClass
                    select d).ToList().ToDrugModelList();
        }

        /// <summary>
        /// SingleOrDefault throws if two drugs share the id.
        /// </summary>
        public virtual DrugModel GetDrug(int drugId)
        {
            return UnitOfWork.Drugs.Where(d => d.DrugId == drugId).SingleOrDefault().ToDrugModel();
        }

        public virtual ICollection<DrugCategoryModel> GetDrugCategories()
        {
            return UnitOfWork.DrugCategories.ToList().ToDrugCategoryModelList();
        }

        public virtual DrugCategoryModel GetDrugCategory(int categoryId)
        {
            return UnitOfWork.DrugCategories.Where(dc => dc.DrugCategoryId == categoryId).FirstOrDefault().ToDrugCategoryModel();
        }

        public virtual DrugClassModel GetDrugClass(int drugClassId)
        {
            var drugClass = UnitOfWork.DrugClasses.Where(dc => dc.DrugClassId == drugClassId).FirstOrDefault();
            return drugClass.ToDrugClassModel();
        }

        /// <summary>
        /// Runs the same query as GetDrugClassesForCategory, which is the virtual variant.
        /// </summary>
        public ICollection<DrugClassModel> GetDrugClasses(int categoryId)
        {
            var drugClasses = UnitOfWork.DrugClasses.Where(dc => dc.DrugCategoryId == categoryId).ToList();
            return drugClasses.ToDrugClassModelList();
        }

        public virtual ICollection<DrugClassModel> GetDrugClassesForCategory(int categoryId)
        {
            var drugClasses = UnitOfWork.DrugClasses.Where(dc => dc.DrugCategoryId == categoryId).ToList();
            return drugClasses.ToDrugClassModelList();
        }
       
        public virtual
         ICollection<DrugModel> GetDrugsByClass(int classId, ref int totalCount, int pageIndex = 0, int pageSize = 20)
        {
            // The count covers the whole class before paging, so the caller can work out how many
            // pages there are: 45 drugs with pageSize 20 give totalCount 45, and pageIndex 2
            // returns the last 5. Counting and paging are two separate queries.
            totalCount = UnitOfWork.Drugs.Where(dc => dc.DrugClassId == classId).Count();

            // pageIndex is a page number from 0: pageIndex 2 with pageSize 20 returns rows 41 to 60.
            return UnitOfWork.Drugs.Where(dc => dc.DrugClassId == classId)
                .OrderBy(dr => dr.SortOrder)
                .Skip(pageIndex * pageSize).Take(pageSize)
                .ToList().ToDrugModelList();
        }

        /// <summary>
        /// Returns at most the first 200 drugs of the class by SortOrder, and the total count is
        /// thrown away.
        /// </summary>
        public ICollection<DrugModel> GetDrugsByClass(int classId)
        {
            int totalCount = 0;
            return GetDrugsByClass(classId, ref totalCount, 0, 200);
        }
        
        public virtual ICollection<SubjectModel> GetSubjectsForDrug(int drugId)
        {
            // The join yields one row per matching record, so a subject with two records of the
            // same drug is listed twice. Subjects are ordered by SortOrder.
            var result = from subj in UnitOfWork.Subjects
                         join sd in UnitOfWork.SubjectDrugs on subj.SubjectId equals sd.SubjectId
                         where sd.DrugId == drugId
                         orderby subj.SortOrder
                         select subj;
            
            return result.ToList().ToSubjectModelList();
        }
        
        public virtual ICollection<RecreationalDrugOrSubstanceModel> GetSubjectSubstancesPerAppointment(int subjectId, int appointmentId)
        {
            // Filters on both subject and appointment; AppointementId is the entity's own property
            // name.
            var substances = (from d in UnitOfWork.RecreationalDrugOrSubstances where d.SubjectId == subjectId && d.AppointementId == appointmentId select d).ToList();
            return substances.ToSubstanceModelList();
        }

        public virtual ICollection<RecreationalDrugOrSubstanceModel> GetSubstances(int subjectId)
        {
            var substances = (from s in UnitOfWork.RecreationalDrugOrSubstances where s.SubjectId == subjectId select s).ToList();
            return substances.ToSubstanceModelList();
        }

        /// <summary>
        /// Marks the record stopped, not current and changed. EndDate is the caller's stopDate,
        /// while UpdatedOn is the current UTC time.
        /// </summary>
        public virtual ICollection<SubjectDrugModel> StopPrescriptionDrug(int subjectDrugId, DateTime stopDate)
        {
            var sDrug = (from sd in UnitOfWork.SubjectDrugs where sd.SubjectDrugId == subjectDrugId select sd).FirstOrDefault();
            if (sDrug != null)
            {
                sDrug.UpdatedOn = DateTime.UtcNow;
                sDrug.IsStopped = true;
                sDrug.IsChanged = true;
                sDrug.IsCurrent = false;
                sDrug.EndDate = stopDate;
            }

            // Commit runs even when nothing matched.
            UnitOfWork.Commit();

            // A null subject id makes the list empty when the id matched nothing (the query cannot
            // test the record itself for null).
            int? subjectId = sDrug == null ? (int?)null : sDrug.SubjectId;
            // Returns every record of the subject, in-study and history alike, after the stop has
            // been stored.
            return (from sd in UnitOfWork.SubjectDrugs where sd.SubjectId == subjectId select sd).ToList().ToSubjectDrugModelList();
        }

        public SubjectDrugModel GetSubjectsDrug(int subjectDrugId)
        {
            // SingleOrDefault throws if two records share the id.
            var iDrug = (from sd in UnitOfWork.SubjectDrugs where sd.SubjectDrugId == subjectDrugId select sd).SingleOrDefault();
            return iDrug.ToSubjectDrugModel();
        }

        public void EditDrugName(int drugId, string name)
        {
            // Lazy loading is off while the drug is read and committed, and it is turned back on
            // only after Commit returns. Because the unit of work is shared, the setting applies
            // to this whole instance in the meantime.
            UnitOfWork.LazyLoadingOn = false;

            var drug = UnitOfWork.Drugs.Where(d => d.DrugId == drugId).FirstOrDefault();
            if (drug != null)
            {
                // Only the name and UpdatedOn change; UpdatedOn takes the current UTC time, not a
                // value from the caller.
                drug.Name = name;
                drug.UpdatedOn = DateTime.UtcNow;
            }

            UnitOfWork.Commit();

            UnitOfWork.LazyLoadingOn = true;
        }
    }
}

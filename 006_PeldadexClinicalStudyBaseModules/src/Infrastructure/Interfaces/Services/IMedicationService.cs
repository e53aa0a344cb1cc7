namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services
{
    using System;
    using System.Collections.Generic;
    using System.Data.Objects;
    using Peldadex.ClinicalStudy.Base.Data.EF;
    using Peldadex.ClinicalStudy.Base.Modules.Models.Medication;
    using Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm;
    using Peldadex.ClinicalStudy.Base.Modules.Models.User;
    using Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration;

    /// <summary>
    /// Interface for services
    /// </summary>
    public interface IMedicationService : IStudyServiceBase
    {
        /// <summary>
        /// Gets the drug.
        /// </summary>
        /// <param name="drugId">The drug id.</param>
        /// <returns>Drug</returns>
        DrugModel GetDrug(int drugId);

        /// <summary>
        /// Gets the drug category.
        /// </summary>
        /// <param name="categoryId">The category id.</param>
        /// <returns>DrugCategory</returns>
        DrugCategoryModel GetDrugCategory(int categoryId);

        /// <summary>
        /// Gets the drug class.
        /// </summary>
        /// <param name="drugClassId">The drug class id.</param>
        /// <returns>DrugClass</returns>
        DrugClassModel GetDrugClass(int drugClassId);

        /// <summary>
        /// Gets the drug categories.
        /// </summary>
        /// <returns>DrugCategories</returns>
        ICollection<DrugCategoryModel> GetDrugCategories();

        /// <summary>
        /// Gets the drug classes.
        /// </summary>
        /// <param name="categoryId">The category id.</param>
        /// <returns>drug classes</returns>
        ICollection<DrugClassModel> GetDrugClasses(int categoryId);
       

        /// <summary>
        /// Gets the drug classes for category.
        /// </summary>
        /// <param name="categoryId">The category id.</param>
        /// <returns>drug classes</returns>
        ICollection<DrugClassModel> GetDrugClassesForCategory(int categoryId);

        /// <summary>
        /// Gets the drugs by class.
        /// </summary>
        /// <param name="classId">The class id.</param>
        /// <param name="totalCount">total count of items</param>
        /// <param name="pageIndex">Index of the page</param>
        /// <param name="pageSize">Size of the page</param>
        /// <returns>Drugs</returns>
        ICollection<DrugModel> GetDrugsByClass(int classId, ref int totalCount, int pageIndex = 0, int pageSize = 20);

        /// <summary>
        /// Gets the drugs by class.
        /// </summary>
        /// <param name="classId">The class id.</param>
        /// <returns>Drugs</returns>
        ICollection<DrugModel> GetDrugsByClass(int classId);

        /// <summary>
        /// Adds the new drug.
        /// </summary>
        /// <param name="drug">The drug.</param>
        int AddNewDrug(DrugModel drug);

        /// <summary>
        /// Adds the new drug class.
        /// </summary>
        /// <param name="drugClass">The drug class.</param>
        void AddNewDrugClass(DrugClassModel drugClass);

        /// <summary>
        /// Adds the new drug category.
        /// </summary>
        /// <param name="drugCategory">The drug category.</param>
        void AddNewDrugCategory(DrugCategoryModel drugCategory);

        /// <summary>
        /// Deletes the drug.
        /// </summary>
        /// <param name="drugId">The drug id.</param>
        void DeleteDrug(int drugId);

        /// <summary>
        /// Deletes the drug class.
        /// </summary>
        /// <param name="drugClassId">The drug class id.</param>
        void DeleteDrugClass(int drugClassId);

        /// <summary>
        /// Deletes the drug category.
        /// </summary>
        /// <param name="drugCategoryId">The drug category id.</param>
        void DeleteDrugCategory(int drugCategoryId);

        /// <summary>
        /// Stops the prescription drug.
        /// </summary>
        /// <param name="subjectDrugId">The subject drug id.</param>
        /// <param name="stopDate">The stop date.</param>
        /// <returns>subject drugs</returns>
        ICollection<SubjectDrugModel> StopPrescriptionDrug(int subjectDrugId, DateTime stopDate);

        
        /// <summary>
        /// Gets the subjects for durg.
        /// </summary>
        /// <param name="drugId">The drug id.</param>
        /// <returns>subjects</returns>
        ICollection<SubjectModel> GetSubjectsForDrug(int drugId);


        /// <summary>
        /// Gets the subjects drug.
        /// </summary>
        /// <param name="subjectDrugId">The subject drug id.</param>
        /// <returns>subject drug</returns>
        SubjectDrugModel GetSubjectsDrug(int subjectDrugId);

        /// <summary>
        /// Deletes the subject drug.
        /// </summary>
        /// <param name="subjectDrugId">The subject drug id.</param>
        void DeleteSubjectDrug(int subjectDrugId);

        /// <summary>
        /// Gets the substances.
        /// </summary>
        /// <param name="subjectId">The subjectId.</param>
        ICollection<RecreationalDrugOrSubstanceModel> GetSubstances(int subjectId);

        /// <summary>
        /// Adds the substance.
        /// </summary>
        /// <param name="substance">The substance.</param>
        ICollection<RecreationalDrugOrSubstanceModel> AddSubstance(RecreationalDrugOrSubstanceModel substance);

        /// <summary>
        /// Deletes the substance.
        /// </summary>
        /// <param name="substanceId">The substance id.</param>
        void DeleteSubstance(int substanceId);

        /// <summary>
        /// Adds the subject drug.
        /// </summary>
        /// <param name="subjectDrug">The subject drug.</param>
        /// <returns>subject drugs</returns>
        ICollection<SubjectDrugModel> AddSubjectDrug(SubjectDrugModel subjectDrug);

		/// <summary>
		/// Stores the Medication History
		/// </summary>
		ICollection<SubjectDrugModel> AddSubjectMedicationHistory(SubjectDrugModel subjectDrug);

        /// <summary>
        /// Edits the subjects drug.
        /// </summary>
        /// <param name="subjectDrug">The subject drug.</param>
        /// <returns>subject drugs</returns>
        ICollection<SubjectDrugModel> EditSubjectsDrug(SubjectDrugModel subjectDrug);

        /// <summary>
        /// Edits the substance.
        /// </summary>
        /// <param name="substance">The substance.</param>
        void EditSubstance(RecreationalDrugOrSubstanceModel substance);

        /// <summary>
        /// Finds the drug by name.
        /// </summary>
        /// <param name="drugName">Name of the drug.</param>
        DrugModel FindDrugByName(string drugName);

         /// <summary>
        /// Finds the drug by name (Non Psychotropic)
        /// </summary>
        /// <param name="drugName">Name of the drug.</param>
        ICollection<DrugModel> FindNonPsychoDrugsByName(string drugName);

		 /// <summary>
		 /// Returns the substances recorded for one subject at one appointment. The subject id
		 /// comes first and the appointment id second. Both are ints, so swapped arguments still
		 /// compile. ISubjectService declares the same signature with clearer parameter names, and
		 /// IStudyService inherits this one through IMedicationService.
		 /// </summary>
		 ICollection<RecreationalDrugOrSubstanceModel> GetSubjectSubstancesPerAppointment(int sid, int appointmentId);

        /// <summary>
        /// Renames the drug with the given id and returns nothing. It takes only the new name,
        /// whereas the rest of the drug's fields are changed elsewhere in this contract.
        /// </summary>
        void EditDrugName(int drugId, string name);
    }
}

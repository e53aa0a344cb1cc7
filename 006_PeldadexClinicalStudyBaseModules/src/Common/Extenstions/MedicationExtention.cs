using System.Collections.Generic;
using System.Linq;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Modules.Models.Medication;

namespace Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions
{
    /// <summary>
    /// Medication Extension Class
    /// </summary>
    public static class MedicationExtention
    {
        #region public Methods

        /// <summary>
        /// To convert DrugModel to Drug
        /// </summary>
        /// <param name="drugModel">drugModel object</param>
        /// <returns>drug</returns>
        public static Drug ToDrug(this DrugModel drugModel)
        {
            // The target always starts as a new entity, so nothing from an existing stored entity
            // is carried over.
            var drug = new Drug();
            To(drugModel, ref drug);
            return drug;
        }

        /// <summary>
        /// To convert DrugCategory model to a drugcategory
        /// </summary>
        /// <param name="drugCategory">drugCategory model object</param>
        /// <returns>drugCategory</returns>
        public static DrugCategory ToDrugCategory(this DrugCategoryModel drugCategory)
        {
            var category = new DrugCategory();
            To(drugCategory, ref category);
            return category;
        }

        /// <summary>
        /// To convert list of drugCategory model to list of drugcategory
        /// </summary>
        /// <param name="drugCategories">drugCategory model list</param>
        /// <returns>List of drugCategory</returns>
        public static ICollection<DrugCategory> ToDrugCategoryList(this ICollection<DrugCategoryModel> drugCategories)
        {
            // A null collection throws from Select, and an empty one gives an empty list. ToList
            // builds a new list, so later changes to the source do not reach the result.
            return drugCategories.Select(d => d.ToDrugCategory()).ToList();
        }

        /// <summary>
        /// To convert DrugCategory to DrugCategory Model
        /// </summary>
        /// <param name="drugCategory">drugCategory object</param>
        /// <returns>drugCategory model</returns>
        public static DrugCategoryModel ToDrugCategoryModel(this DrugCategory drugCategory)
        {
            var categoryModel = new DrugCategoryModel();
            To(drugCategory, ref categoryModel);
            return categoryModel;
        }

        /// <summary>
        /// To convert list of DrugCategory to list of DrugCategory Model
        /// </summary>
        /// <param name="drugCategories">drugCategory list</param>
        /// <returns>List of drugCategory model</returns>
        public static ICollection<DrugCategoryModel> ToDrugCategoryModelList(
            this ICollection<DrugCategory> drugCategories)
        {
            // Same rules as the other list conversions: null throws, empty gives empty, and the
            // result is a new, separate list.
            return drugCategories.Select(d => d.ToDrugCategoryModel()).ToList();
        }

        /// <summary>
        /// to convert DrugClassModel  to DrugClass
        /// </summary>
        /// <param name="drugClassModel">DrugClassModel object</param>
        /// <returns>DrugClass</returns>
        public static DrugClass ToDrugClass(this DrugClassModel drugClassModel)
        {
            var drugClass = new DrugClass();
            To(drugClassModel, ref drugClass);
            return drugClass;
        }

        /// <summary>
        /// to convert DrugClassModel list to DrugClass List
        /// </summary>
        /// <param name="drugClasses">DrugClassModelList</param>
        /// <returns>List of DrugClass</returns>
        public static ICollection<DrugClass> ToDrugClassList(this ICollection<DrugClassModel> drugClasses)
        {
            return drugClasses.Select(d => d.ToDrugClass()).ToList();
        }

        /// <summary>
        /// To convert DrugClass to DrugClassModel
        /// </summary>
        /// <param name="drugClass">drugClass object</param>
        /// <returns>drugClass model</returns>
        public static DrugClassModel ToDrugClassModel(this DrugClass drugClass)
        {
            var drugClassModel = new DrugClassModel();
            To(drugClass, ref drugClassModel);
            return drugClassModel;
        }

        /// <summary>
        ///  To convert DrugClass list to DrugClassModel list
        /// </summary>
        /// <param name="drugClasses">DrugClass list</param>
        /// <returns>List of DrugClass model</returns>
        public static ICollection<DrugClassModel> ToDrugClassModelList(this ICollection<DrugClass> drugClasses)
        {
            return drugClasses.Select(d => d.ToDrugClassModel()).ToList();
        }

        /// <summary>
        /// To convert list of DrugModel to list of Drug
        /// </summary>
        /// <param name="drugs">DrugModel list</param>
        /// <returns>List of Drugs</returns>
        public static ICollection<Drug> ToDrugList(this ICollection<DrugModel> drugs)
        {
            return drugs.Select(d => d.ToDrug()).ToList();
        }

        /// <summary>
        /// To convert Drug to DrugModel
        /// </summary>
        /// <param name="drug">drug object</param>
        /// <returns>drugModel</returns>
        public static DrugModel ToDrugModel(this Drug drug)
        {
            var drugModel = new DrugModel();
            To(drug, ref drugModel);
            return drugModel;
        }

        /// <summary>
        /// To convert Drug collection to DrugModel collection
        /// </summary>
        /// <param name="drugs">Drug list</param>
        /// <returns>List of DrugModel</returns>
        public static ICollection<DrugModel> ToDrugModelList(this ICollection<Drug> drugs)
        {
            return drugs.Select(d => d.ToDrugModel()).ToList();
        }

        /// <summary>
        /// To convert  RecreationalDrugOrSubstanceModel to RecreationalDrugOrSubstance
        /// </summary>
        /// <param name="substanceModel">RecreationalDrugOrSubstanceModel substanceModel</param>
        /// <returns>RecreationalDrugOrSubstance</returns>
        public static RecreationalDrugOrSubstance ToSubstance(this RecreationalDrugOrSubstanceModel substanceModel)
        {
            var substance = new RecreationalDrugOrSubstance();
            To(substanceModel, ref substance);
            return substance;
        }

        /// <summary>
        /// To convert list of RecreationalDrugOrSubstanceModel to list of RecreationalDrugOrSubstance
        /// </summary>
        /// <param name="substanceModel">RecreationalDrugOrSubstanceModel list</param>
        /// <returns>List of RecreationalDrugOrSubstance</returns>
        public static ICollection<RecreationalDrugOrSubstance> ToSubstanceList(
            this ICollection<RecreationalDrugOrSubstanceModel> substanceModel)
        {
            return substanceModel.Select(d => d.ToSubstance()).ToList();
        }

        /// <summary> 
        /// To convert  RecreationalDrugOrSubstance to RecreationalDrugOrSubstanceModel 
        /// </summary> 
        /// <param name="substance">RecreationalDrugOrSubstance substance</param> 
        /// <returns>RecreationalDrugOrSubstanceModel</returns> 
        public static RecreationalDrugOrSubstanceModel ToSubstanceModel(this RecreationalDrugOrSubstance substance)
        {
            var substanceModel = new RecreationalDrugOrSubstanceModel();
            To(substance, ref substanceModel);
            return substanceModel;
        }

        /// <summary> 
        /// To convert  RecreationalDrugOrSubstance list to  RecreationalDrugOrSubstanceModel list
        /// </summary> 
        /// <param name="substance">RecreationalDrugOrSubstance list substance</param> 
        /// <returns>RecreationalDrugOrSubstanceModel list</returns> 
        public static ICollection<RecreationalDrugOrSubstanceModel> ToSubstanceModelList(
            this ICollection<RecreationalDrugOrSubstance> substance)
        {
            return substance.Select(d => d.ToSubstanceModel()).ToList();
        }

        /// <summary>
        /// to convert list of SubjectDrug to list of SubjectDrugModel
        /// </summary>
        /// <param name="drugs">List of SubjectDrug</param>
        /// <returns>List of SubjectDrug model</returns>
        public static ICollection<SubjectDrugModel> ToSubjectDrugModelList(this ICollection<SubjectDrug> drugs)
        {
            // Each element goes through ToSubjectDrugModel, so every element with a Drug needs its
            // DrugClass loaded.
            return drugs.Select(d => d.ToSubjectDrugModel()).ToList();
        }

        /// <summary>
        /// to convert SubjectDrug to SubjectDrugModel
        /// </summary>
        /// <param name="drug">SubjectDrug</param>
        /// <returns>SubjectDrug model</returns>
        public static SubjectDrugModel ToSubjectDrugModel(this SubjectDrug drug)
        {
            // A fresh model is filled first, so the psychotropic flag and name below are applied
            // after the general copy.
            var drugModel = new SubjectDrugModel();
            To(drug, ref drugModel);
            // With no referenced Drug, IsPsychotropic and Name keep what To left on the new model,
            // so no category lookup happens.
            if (drug.Drug != null)
            {
                // Runs only when Drug is set, and then DrugClass is read without a check, so it
                // must be loaded too. IsPsychotropic is true only when that class's category id
                // equals Constants.DefaultPsychotropicCategory. Name is taken from the referenced
                // drug and overwrites whatever To copied.
                drugModel.IsPsychotropic = drug.Drug.DrugClass.DrugCategoryId == Constants.DefaultPsychotropicCategory;
                drugModel.Name = drug.Drug.Name;
            }
            return drugModel;
        }

        /// <summary>
        /// to convert list of SubjectDrugModel to list of SubjectDrug
        /// </summary>
        /// <param name="drugsModel">List of SubjectDrugModel</param>
        /// <returns>List of SubjectDrug</returns>
        public static ICollection<SubjectDrug> ToSubjectDrugList(this ICollection<SubjectDrugModel> drugsModel)
        {
            // Converts element by element into a new list. The reverse direction applies no
            // psychotropic or name logic.
            return drugsModel.Select(d => d.ToSubjectDrug()).ToList();
        }

        /// <summary>
        /// To convert SubjectDrug Model to SubjectDrug
        /// </summary>
        /// <param name="drugModel">SubjectDrug model</param>
        /// <returns>SubjectDrug</returns>
        public static SubjectDrug ToSubjectDrug(this SubjectDrugModel drugModel)
        {
            var drug = new SubjectDrug();
            // Only the shared copy is done here. IsPsychotropic and Name are not read back into the
            // entity by this method.
            To(drugModel, ref drug);
            return drug;
        }

        #endregion

        #region private Methods

        /// <summary>
        /// Every conversion in this class goes through this one generic helper. Whatever To copies
        /// between the two types is decided in ExtentionBase.To, not here.
        /// </summary>
        private static void To<TF, T>(TF from, ref T to)
        {
            // The target is passed by ref, so ExtentionBase.To could replace the instance the
            // caller created, not just fill it.
            ExtentionBase.To(from, ref to);
        }

        #endregion
    }
}

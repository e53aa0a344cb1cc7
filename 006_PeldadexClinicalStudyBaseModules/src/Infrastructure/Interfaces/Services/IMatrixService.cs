namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services
{
    using System.Collections.Generic;
    using System.Data.Objects;
    using Peldadex.ClinicalStudy.Base.Data.EF;
    using Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm;
    using Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration;
    using Peldadex.ClinicalStudy.Base.Modules.Models.StudyVisit;

    /// <summary>
    /// Interface for visit to form mapping
    /// </summary>
    public interface IMatrixService : IStudyServiceBase
    {
        #region Visits
        /// <summary>
        /// Creates the visit.
        /// </summary>
        /// <param name="visit">The visit.</param>
        void CreateVisit(VisitModel visit);

        /// <summary>
        /// Deletes the visit.
        /// </summary>
        /// <param name="visitId">The visit id.</param>
        void DeleteVisit(int visitId);


        /// <summary>
        /// Gets active Forms (for mapping purpose)
        /// </summary>
        /// <returns>forms</returns>
        ICollection<StudyFormModel> GetActiveForms(StudyFormType formType);

        /// <summary>
        /// Gets the visit.
        /// </summary>
        /// <param name="visitId">The visit id.</param>
        /// <returns>visit</returns>
        VisitModel GetVisit(int visitId);

        /// <summary>
        /// Gets mapped visit forms of certain formtype.
        /// </summary>
        /// <param name="visitId">The visit id.</param>
        /// <returns>forms</returns>
        ICollection<StudyFormModel> GetVisitMappedForms(int visitId, StudyFormType formType);

        /// <summary>
        /// Gets the visits.
        /// </summary>
        /// <returns>visits</returns>
        ICollection<VisitModel> GetVisits();

        /// <summary>
        /// Generate the matrix mapping HTML.
        /// </summary>
        /// <returns>Generates the HTML for the matrix mapping</returns>
        string MatrixMappingHTML();

        /// <summary>
        /// Updates the visit.
        /// </summary>
        /// <param name="visit">The visit.</param>
        void UpdateVisit(VisitModel visit);

        /// <summary>
        /// Creates the visit to form map for visit id.
        /// </summary>
        /// <param name="visitId">The visit id.</param>
        /// <param name="formIdArray">The form id array.</param>
        void CreateVisitToFormMap(int visitId, int[] formIdArray);

        /// <summary> 
        /// Updates the order of forms in visit.
        /// </summary>
        /// <param name="visitId">The visit id.</param>
        /// <param name="formsId">The formId order pairs.</param>
        void UpdateVisitFormsOrder(int visitId, Dictionary<int, int> formsId);
       

        #endregion Forms
    }
}

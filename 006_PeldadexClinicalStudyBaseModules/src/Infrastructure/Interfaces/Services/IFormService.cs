namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services
{
    using System;
    using System.Collections.Generic;
    using System.Data.Objects;
    using Peldadex.ClinicalStudy.Base.Data.EF;
    using Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm;
    using Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration;

    /// <summary>
    /// Interface for services
    /// </summary>
    public interface IFormService : IStudyServiceBase
    {
        /// <summary>
        /// Gets forms by status.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="formType">Type of the form.</param>
        /// <returns>StudyFormModel</returns>
        ICollection<StudyFormModel> GetForms(StudyStatus status, StudyFormType formType);

    }
}

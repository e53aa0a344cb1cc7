/*
 * Reads study forms of a given type and status through a per-instance SqlUnitOfWork and returns
 * them as form models.
 */
using System.Collections.Generic;
using System.Linq;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Data.EF;
using Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudyForm;
using Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services
{
    public class FormService : IFormService, IStudyServiceBase
    {
        private readonly IUnitOfWork _unitOfWork;
        public FormService()
        {
            _unitOfWork = new SqlUnitOfWork();
        }
        public virtual IUnitOfWork UnitOfWork
        {
            get { return _unitOfWork; }
        }
        public virtual ICollection<StudyFormModel> GetForms(StudyStatus status, StudyFormType formType)
        {   
            // Enum arguments are cast to int to match the stored integer columns; rows are ordered
            // by SortOrder then Name and materialized with ToList before ToFormModelList maps them
            // in memory.
            return (from form in UnitOfWork.Forms
                    where form.FormType == (int)formType && form.Status == (int)status 
                    orderby form.SortOrder, form.Name
                    select form).ToList().ToFormModelList();
        }
    }
}

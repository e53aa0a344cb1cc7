/*
 * Holds a SqlUnitOfWork that its constructor creates and that the virtual UnitOfWork property
 * exposes. It declares no other members.
 */
using Peldadex.ClinicalStudy.Base.Data.EF;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services
{
    public class ReportingService : IReportingService
    {
        private readonly IUnitOfWork _unitOfWork;

        public ReportingService()
        {
            _unitOfWork = new SqlUnitOfWork();
        }

        public virtual IUnitOfWork UnitOfWork
        {
            get { return _unitOfWork; }
        }
    }
}

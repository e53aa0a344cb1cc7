/*
 * The reporting service contract adds no members to IStudyServiceBase.
 */
namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services
{
    public interface IReportingService : IStudyServiceBase
    {
    }
}

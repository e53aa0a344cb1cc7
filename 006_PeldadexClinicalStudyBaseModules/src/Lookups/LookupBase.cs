using Peldadex.ClinicalStudy.Base.Data.EF;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services;

namespace Peldadex.ClinicalStudy.Base.Modules.Lookups
{
    /// <summary>
    /// Gives every lookup one static unit of work, shared by all requests for the life of the
    /// process.
    /// </summary>
    public abstract class LookupBase
    {
        private static readonly FormBuilderService FormService = new FormBuilderService();
        internal static IUnitOfWork UnitOfWork
        {
            get { return FormService.UnitOfWork; }
        }
    }
}

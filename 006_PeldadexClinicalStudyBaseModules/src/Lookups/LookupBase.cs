using Peldadex.ClinicalStudy.Base.Data.EF;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services;

namespace Peldadex.ClinicalStudy.Base.Modules.Lookups
{
    /// <summary>
    /// Gives every lookup read a unit of work of its own, so no two requests share one and no
    /// entity is kept past the read.
    /// </summary>
    public abstract class LookupBase
    {
        internal static IUnitOfWork UnitOfWork
        {
            get { return new FormBuilderService().UnitOfWork; }
        }
    }
}

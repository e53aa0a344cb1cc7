using System.Data.Objects;
using System.Linq;

namespace Peldadex.ClinicalStudy.Base.Data.EF
{
    /// <summary>
    /// Include(path) on the unit of work's sets and on the queries built from them.
    /// </summary>
    public static class QueryableExtensions
    {
        public static IQueryable<T> Include<T>(this IQueryable<T> source, string path)
        {
            var query = source as ObjectQuery<T>;
            return query != null ? query.Include(path) : source;
        }
    }
}

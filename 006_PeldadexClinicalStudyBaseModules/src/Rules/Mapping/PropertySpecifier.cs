using System;
using System.Linq.Expressions;

namespace Peldadex.ClinicalStudy.Base.Modules.Rules.Mapping
{
    /// <summary>
    /// Names one property of T by an expression such as x => x.Name.
    /// </summary>
    public class PropertySpecifier<T>
    {
        public PropertySpecifier(Expression<Func<T, object>> expression)
        {
            Expression = expression;
        }

        public Expression<Func<T, object>> Expression { get; private set; }
    }
}

/*
 * Pairs an evaluation result of type R with the list of property specifiers for T that are
 * required.
 */
using System.Collections.Generic;
using Peldadex.ClinicalStudy.Base.Modules.Rules.Mapping;

namespace Peldadex.ClinicalStudy.Base.Modules.Rules
{
    public class EvaluationResults<T, R>
    {
        public R Result { get; set; }
        public List<PropertySpecifier<T>> RequiredFields { get; set; }
    }
}

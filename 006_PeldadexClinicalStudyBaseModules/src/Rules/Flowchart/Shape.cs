/*
 * A flowchart node over input type T and result type R. It carries a name, a required field on T,
 * outgoing arrows and a result.
 */
using System.Collections.Generic;
using Peldadex.ClinicalStudy.Base.Modules.Rules.Mapping;

namespace Peldadex.ClinicalStudy.Base.Modules.Rules.Flowchart
{
    public class Shape<T, R>
    {
        public R Result { get; set; }
        public string Name { get; set; }
        public PropertySpecifier<T> RequiredField { get; set; }
        public List<Arrow<T>> Arrows { get; set; }

        /// <summary>
        /// Starts with an empty arrow list and a default Result, which is null when R is a
        /// reference type.
        /// </summary>
        public Shape()
        {            
            Arrows = new List<Arrow<T>>();
            Result = default(R);
        }
    }
}

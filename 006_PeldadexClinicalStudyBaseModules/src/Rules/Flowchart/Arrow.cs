/*
 * Pairs a target name with a predicate and an action over the same type T.
 */
using System;

namespace Peldadex.ClinicalStudy.Base.Modules.Rules.Flowchart
{
    public class Arrow<T>
    {
        public string PointsTo { get; set; }
        public Func<T, bool> Rule { get; set; }
        public Action<T> Action { get; set; }
    }
}

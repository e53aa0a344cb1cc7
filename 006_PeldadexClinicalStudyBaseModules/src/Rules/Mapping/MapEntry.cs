/*
 * Pairs a property on O1 with one on O2. Both start null.
 */
namespace Peldadex.ClinicalStudy.Base.Modules.Rules.Mapping
{
    public class MapEntry<O1,O2>
    {
        public PropertySpecifier<O1> Left = null;
        public PropertySpecifier<O2> Right = null;
    }
}

/*
 * Numbers the form layouts; TwoColumns is 45 rather than continuing at 3.
 */
namespace Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration
{
    public enum FormLayoutType
    {
        Horizontal = 1,
        Vertical = 2,
        TwoColumns = 45,
    }
}

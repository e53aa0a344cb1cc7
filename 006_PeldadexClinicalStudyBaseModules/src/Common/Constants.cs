namespace Peldadex.ClinicalStudy.Base.Modules.Common
{
    /// <summary>
    /// Ids of the seed rows that the medication code relies on.
    /// </summary>
    public static class Constants
    {
        public const int DefaultPsychotropicCategory = 1;
        public const int DefaultNonPsychotropicClass = 1;
        public const int NonPsychotropicDrugType = 2;
    }
}

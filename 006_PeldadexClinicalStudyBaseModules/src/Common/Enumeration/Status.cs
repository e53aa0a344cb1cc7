namespace Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration
{
    /// <summary>
    /// Record status, as StatusLookup lists it.
    /// </summary>
    public enum Status
    {
        Enabled = 1,
        Activate = Enabled,
        Deleted = 2,
        Archived = 3
    }
}

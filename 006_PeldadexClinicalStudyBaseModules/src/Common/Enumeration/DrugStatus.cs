/*
 * An active drug has the same number as StudyStatus.ActiveStatus.
 */
namespace Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration
{
    public enum DrugStatus
    {
        Active = StudyStatus.ActiveStatus
    }
}

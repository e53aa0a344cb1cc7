/*
 * Study status codes with gaps (10, 12, 14, 20, 99). Active and Enrolled both equal 1, so turning
 * the value 1 back into a name may give either alias, or ActiveStatus.
 */
namespace Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration
{
    public enum StudyStatus
    {
        DisabledStatus = 0,
        ActiveStatus = 1,
        HiddenStatus = 2,
        CancelledStatus = 3,
        TerminatedStatus = 4,
        IncompleteStatus = 5,
        CompletedStatus = 6,
        NotStartedStatus =10,
        StartedStatus = 12,
        InProgressStatus = 14,
        EndedStatus = 20,
        Unknown=99,
        Active = ActiveStatus,
        Enrolled = ActiveStatus,
        InProgress = InProgressStatus,
        Completed = CompletedStatus
    }
}

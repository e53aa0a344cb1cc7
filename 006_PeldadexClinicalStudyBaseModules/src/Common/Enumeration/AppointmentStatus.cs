namespace Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration
{
    /// <summary>
    /// A new appointment is not started yet, as the scheduling and subject services store it.
    /// </summary>
    public enum AppointmentStatus
    {
        Scheduled = StudyStatus.NotStartedStatus
    }
}

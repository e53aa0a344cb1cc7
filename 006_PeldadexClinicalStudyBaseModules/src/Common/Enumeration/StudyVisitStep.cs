/*
 * Visit progress steps numbered 1 to 4; the default value 0 matches no named member.
 */
namespace Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration
{
    public enum StudyVisitStep
    {
        CreateNewSubject = 1,
        FirstVisitCompleted = 2,
        StudyCompleted = 3,
        SubjectTerminated=4
    }

}

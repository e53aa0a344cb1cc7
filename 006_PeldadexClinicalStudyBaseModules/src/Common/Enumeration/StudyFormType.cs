/*
 * Two form kinds, 0 and 1; Form and Study are aliases of 0, and Lab is an alias of 1.
 */
namespace Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration
{
    public enum StudyFormType : int
    {
        DynamicForm = 0,
        DynamicLab = 1,
        Form = DynamicForm,
        Study = DynamicForm,
        Lab = DynamicLab
    }
}

using System;
using System.Data.Objects;
using Peldadex.ClinicalStudy.Base.Data.DBModel;


namespace Peldadex.ClinicalStudy.Base.Data.EF
{
    /// <summary>
    /// Interface hosts all the models
    /// </summary>
    public interface IUnitOfWork : IDisposable
    {
        /// <summary>
        /// The ClinicalStudyBaseEntities context.
        /// </summary>
        ClinicalStudyBaseEntities Context { get; }

        /// <summary>
        /// Use this property to retrieve the ObjectContext contained in the unit of work.
        /// </summary>
        ObjectContext DbContext { get; }

        /// <summary>
        /// Each set exposes one entity table of the context. Changes made through any of them are
        /// saved together by Commit.
        /// </summary>
        IObjectSet<Answer> Answers { get; }
        IObjectSet<AppointmentForm> AppointmentForms { get; }
        IObjectSet<Appointment> Appointments { get; }
        IObjectSet<AppUser> AppUsers { get; }
        IObjectSet<Arm> Arms { get; }        
        IObjectSet<aspnetMembership> AspNetMembership { get; }
        IObjectSet<aspnetRoles> AspNetRoles { get; }
        IObjectSet<aspnetUsers> AspNetUsers { get; }
        IObjectSet<aspnetUsersInRoles> AspNetUsersInRoles { get; }
        IObjectSet<Code> Codes { get; }
        IObjectSet<CodeType> CodeTypes { get; }
        IObjectSet<DrugCategory> DrugCategories { get; }
        IObjectSet<DrugClass> DrugClasses { get; }
        IObjectSet<Drug> Drugs { get; }
        IObjectSet<FieldDataType> FieldDataTypes { get; }
        IObjectSet<FormAnswer> FormAnswers { get; }
        IObjectSet<Form> Forms { get; }
        /// <summary>
        /// The property name is plural in "Forms" while the entity name is singular; callers must
        /// use this name.
        /// </summary>
        IObjectSet<FormVisibilityByVisitForSubject> FormsVisibilityByVisitForSubject { get; }
        
        /// <summary>
        /// Determines whether lazy loading (entity framework) is on or off
        /// </summary>
        bool LazyLoadingOn {get;set;}
        IObjectSet<Question> Questions { get; }
        IObjectSet<QuestionType> QuestionTypes { get; }
        IObjectSet<RecreationalDrugOrSubstance> RecreationalDrugOrSubstances { get; }
        IObjectSet<Setting> Settings { get; }
        IObjectSet<Site> Sites { get; }        
        IObjectSet<SubjectAltNumber> SubjectAltNumbers { get; }
        IObjectSet<SubjectDrug> SubjectDrugs { get; }
        IObjectSet<Subject> Subjects { get; }
        /// <summary>
        /// Rows in this set are kept in step with Visit.VisitForms and Form.VisitForms through the
        /// entity's own fixup code.
        /// </summary>
        IObjectSet<VisitForm> VisitForms { get; }
        IObjectSet<Visit> Visits { get; }
        IObjectSet<VisitType> VisitTypes { get; }
        IObjectSet<VisitStep> VisitSteps { get; }

        IObjectSet<VisitStepVisitSequence> VisitStepVisitSequences { get; }


        /// <summary>
        /// Save the pending changes to the underlying database.
        /// </summary>        
        void Commit();
    }
}

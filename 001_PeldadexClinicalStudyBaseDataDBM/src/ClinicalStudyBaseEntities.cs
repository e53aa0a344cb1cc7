/*
 * Exposes the clinical study database through an Entity Framework ObjectContext, with one
 * ObjectSet per entity set and typed wrappers around stored-procedure function imports. Every
 * constructor uses the same entity container and turns on lazy loading. Callers query or add
 * entities through the ObjectSet properties and persist them with the inherited SaveChanges. The
 * function imports instead run their procedures directly and return ObjectResult sequences. Each
 * wrapper turns every argument into an ObjectParameter and sends a typed database NULL wherever
 * the argument is null.
 */
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    using System;
    using System.Data.Objects;

    public class ClinicalStudyBaseEntities : ObjectContext
    {
        /// <summary>
        /// The "name=" form makes EntityClient look up a connection string entry with that name in
        /// the application configuration, so that entry has to exist there.
        /// </summary>
        public const string ConnectionString = "name=ClinicalStudyBaseEntities";
        /// <summary>
        /// Must equal the entity container name in the conceptual model, because every entity set
        /// name given to CreateObjectSet and every function import name is resolved inside this
        /// container.
        /// </summary>
        public const string ContainerName = "ClinicalStudyBaseEntities";
    
		#region Constructors
		
		/// <summary>
		/// Lazy loading is set in each of the three constructors, so a context behaves the same
		/// whichever way it was created.
		/// </summary>
		public ClinicalStudyBaseEntities() 
			: base(ConnectionString, ContainerName)
		{
            this.ContextOptions.LazyLoadingEnabled = true;
		}
	         
		/// <summary>
		/// Accepts either a full EntityClient connection string or another "name=" reference; the
		/// container name stays fixed either way.
		/// </summary>
		public ClinicalStudyBaseEntities(string connectionString) 
			: base(connectionString, ContainerName)
		{
            this.ContextOptions.LazyLoadingEnabled = true;
        }
	        
		/// <summary>
		/// Wraps an EntityConnection the caller already built; a context created this way does not
		/// take ownership of the connection, so the caller still disposes it.
		/// </summary>
		public ClinicalStudyBaseEntities(System.Data.EntityClient.EntityConnection connection) 
			: base(connection, ContainerName)
		{
			this.ContextOptions.LazyLoadingEnabled = true;
		}

		#endregion
        #region ObjectSet Properties

        /// <summary>
        /// Backing fields stay null until their property is first read; every ObjectSet field below
        /// follows the same pattern.
        /// </summary>
        private ObjectSet<aspnetMembership> _aspnetMemberships;
        public ObjectSet<aspnetMembership> aspnetMemberships
        {
            // The set is created on first read and cached, so repeated reads return the same
            // instance. The string passed to CreateObjectSet is the entity set name in the
            // container and must match it exactly, including case.
            get { return _aspnetMemberships  ?? (_aspnetMemberships = CreateObjectSet<aspnetMembership>("aspnetMemberships")); }
        }

        private ObjectSet<aspnetPersonalizationPerUser> _aspnetPersonalizationPerUsers;
        public ObjectSet<aspnetPersonalizationPerUser> aspnetPersonalizationPerUsers
        {
            get { return _aspnetPersonalizationPerUsers  ?? (_aspnetPersonalizationPerUsers = CreateObjectSet<aspnetPersonalizationPerUser>("aspnetPersonalizationPerUsers")); }
        }

        private ObjectSet<aspnetProfile> _aspnetProfiles;
        public ObjectSet<aspnetProfile> aspnetProfiles
        {
            get { return _aspnetProfiles  ?? (_aspnetProfiles = CreateObjectSet<aspnetProfile>("aspnetProfiles")); }
        }

        /// <summary>
        /// Here the type and the entity set carry the same name, unlike most sets, where a singular
        /// type maps to a plural set name.
        /// </summary>
        private ObjectSet<aspnetUsers> _aspnetUsers;
        public ObjectSet<aspnetUsers> aspnetUsers
        {
            get { return _aspnetUsers  ?? (_aspnetUsers = CreateObjectSet<aspnetUsers>("aspnetUsers")); }
        }

        private ObjectSet<aspnetUsersInRoles> _aspnetUsersInRoles;
        public ObjectSet<aspnetUsersInRoles> aspnetUsersInRoles
        {
            get { return _aspnetUsersInRoles  ?? (_aspnetUsersInRoles = CreateObjectSet<aspnetUsersInRoles>("aspnetUsersInRoles")); }
        }

        private ObjectSet<Answer> _answers;
        public ObjectSet<Answer> Answers
        {
            get { return _answers  ?? (_answers = CreateObjectSet<Answer>("Answers")); }
        }

        private ObjectSet<Arm> _arms;
        public ObjectSet<Arm> Arms
        {
            get { return _arms  ?? (_arms = CreateObjectSet<Arm>("Arms")); }
        }

        private ObjectSet<Code> _codes;
        public ObjectSet<Code> Codes
        {
            get { return _codes  ?? (_codes = CreateObjectSet<Code>("Codes")); }
        }

        private ObjectSet<CodeType> _codeTypes;
        public ObjectSet<CodeType> CodeTypes
        {
            get { return _codeTypes  ?? (_codeTypes = CreateObjectSet<CodeType>("CodeTypes")); }
        }

        private ObjectSet<Drug> _drugs;
        public ObjectSet<Drug> Drugs
        {
            get { return _drugs  ?? (_drugs = CreateObjectSet<Drug>("Drugs")); }
        }

        private ObjectSet<DrugCategory> _drugCategories;
        public ObjectSet<DrugCategory> DrugCategories
        {
            get { return _drugCategories  ?? (_drugCategories = CreateObjectSet<DrugCategory>("DrugCategories")); }
        }

        /// <summary>
        /// DrugClass entities from this set keep their DrugCategoryId and DrugCategory reference in
        /// agreement in memory through the fixup code in DrugClass.
        /// </summary>
        private ObjectSet<DrugClass> _drugClasses;
        public ObjectSet<DrugClass> DrugClasses
        {
            get { return _drugClasses  ?? (_drugClasses = CreateObjectSet<DrugClass>("DrugClasses")); }
        }

        private ObjectSet<DrugType> _drugTypes;
        public ObjectSet<DrugType> DrugTypes
        {
            get { return _drugTypes  ?? (_drugTypes = CreateObjectSet<DrugType>("DrugTypes")); }
        }

        private ObjectSet<FieldDataType> _fieldDataTypes;
        public ObjectSet<FieldDataType> FieldDataTypes
        {
            get { return _fieldDataTypes  ?? (_fieldDataTypes = CreateObjectSet<FieldDataType>("FieldDataTypes")); }
        }

        private ObjectSet<FormAnswer> _formAnswers;
        public ObjectSet<FormAnswer> FormAnswers
        {
            get { return _formAnswers  ?? (_formAnswers = CreateObjectSet<FormAnswer>("FormAnswers")); }
        }

        private ObjectSet<FormVisibilityByVisitForSubject> _formVisibilityByVisitForSubjects;
        public ObjectSet<FormVisibilityByVisitForSubject> FormVisibilityByVisitForSubjects
        {
            get { return _formVisibilityByVisitForSubjects  ?? (_formVisibilityByVisitForSubjects = CreateObjectSet<FormVisibilityByVisitForSubject>("FormVisibilityByVisitForSubjects")); }
        }

        private ObjectSet<Question> _questions;
        public ObjectSet<Question> Questions
        {
            get { return _questions  ?? (_questions = CreateObjectSet<Question>("Questions")); }
        }

        private ObjectSet<QuestionType> _questionTypes;
        public ObjectSet<QuestionType> QuestionTypes
        {
            get { return _questionTypes  ?? (_questionTypes = CreateObjectSet<QuestionType>("QuestionTypes")); }
        }

        private ObjectSet<Setting> _settings;
        public ObjectSet<Setting> Settings
        {
            get { return _settings  ?? (_settings = CreateObjectSet<Setting>("Settings")); }
        }

        private ObjectSet<Site> _sites;
        public ObjectSet<Site> Sites
        {
            get { return _sites  ?? (_sites = CreateObjectSet<Site>("Sites")); }
        }

        private ObjectSet<SubjectAltNumber> _subjectAltNumbers;
        public ObjectSet<SubjectAltNumber> SubjectAltNumbers
        {
            get { return _subjectAltNumbers  ?? (_subjectAltNumbers = CreateObjectSet<SubjectAltNumber>("SubjectAltNumbers")); }
        }

        private ObjectSet<SubjectDrug> _subjectDrugs;
        public ObjectSet<SubjectDrug> SubjectDrugs
        {
            get { return _subjectDrugs  ?? (_subjectDrugs = CreateObjectSet<SubjectDrug>("SubjectDrugs")); }
        }

        private ObjectSet<VisitType> _visitTypes;
        public ObjectSet<VisitType> VisitTypes
        {
            get { return _visitTypes  ?? (_visitTypes = CreateObjectSet<VisitType>("VisitTypes")); }
        }

        private ObjectSet<AppUser> _appUsers;
        public ObjectSet<AppUser> AppUsers
        {
            get { return _appUsers  ?? (_appUsers = CreateObjectSet<AppUser>("AppUsers")); }
        }

        private ObjectSet<SubjectDrugHistory> _subjectDrugHistories;
        public ObjectSet<SubjectDrugHistory> SubjectDrugHistories
        {
            get { return _subjectDrugHistories  ?? (_subjectDrugHistories = CreateObjectSet<SubjectDrugHistory>("SubjectDrugHistories")); }
        }

        /// <summary>
        /// Subject entities can also come from uspSubjectFindByFirstLastName, uspGetSubjectById and
        /// uspGetSubjectBySiteId, which materialize them from stored procedures rather than from a
        /// query on this set.
        /// </summary>
        private ObjectSet<Subject> _subjects;
        public ObjectSet<Subject> Subjects
        {
            get { return _subjects  ?? (_subjects = CreateObjectSet<Subject>("Subjects")); }
        }

        private ObjectSet<Form> _forms;
        public ObjectSet<Form> Forms
        {
            get { return _forms  ?? (_forms = CreateObjectSet<Form>("Forms")); }
        }

        /// <summary>
        /// Holds every Visit in the container, whereas Arm.Visits holds only the visits that belong
        /// to one arm.
        /// </summary>
        private ObjectSet<Visit> _visits;
        public ObjectSet<Visit> Visits
        {
            get { return _visits  ?? (_visits = CreateObjectSet<Visit>("Visits")); }
        }

        private ObjectSet<VisitForm> _visitForms;
        public ObjectSet<VisitForm> VisitForms
        {
            get { return _visitForms  ?? (_visitForms = CreateObjectSet<VisitForm>("VisitForms")); }
        }

        private ObjectSet<Appointment> _appointments;
        public ObjectSet<Appointment> Appointments
        {
            get { return _appointments  ?? (_appointments = CreateObjectSet<Appointment>("Appointments")); }
        }

        private ObjectSet<AppointmentForm> _appointmentForms;
        public ObjectSet<AppointmentForm> AppointmentForms
        {
            get { return _appointmentForms  ?? (_appointmentForms = CreateObjectSet<AppointmentForm>("AppointmentForms")); }
        }

        private ObjectSet<aspnetRoles> _aspnetRoles;
        public ObjectSet<aspnetRoles> aspnetRoles
        {
            get { return _aspnetRoles  ?? (_aspnetRoles = CreateObjectSet<aspnetRoles>("aspnetRoles")); }
        }

        private ObjectSet<RecreationalDrugOrSubstance> _recreationalDrugOrSubstances;
        public ObjectSet<RecreationalDrugOrSubstance> RecreationalDrugOrSubstances
        {
            get { return _recreationalDrugOrSubstances  ?? (_recreationalDrugOrSubstances = CreateObjectSet<RecreationalDrugOrSubstance>("RecreationalDrugOrSubstances")); }
        }

        private ObjectSet<VisitStep> _visitSteps;
        public ObjectSet<VisitStep> VisitSteps
        {
            get { return _visitSteps  ?? (_visitSteps = CreateObjectSet<VisitStep>("VisitSteps")); }
        }

        private ObjectSet<VisitStepVisitSequence> _visitStepVisitSequences;
        public ObjectSet<VisitStepVisitSequence> VisitStepVisitSequences
        {
            get { return _visitStepVisitSequences  ?? (_visitStepVisitSequences = CreateObjectSet<VisitStepVisitSequence>("VisitStepVisitSequences")); }
        }

        #endregion
        #region Function Imports
    
        /// <summary>
        /// Runs the uspSubjectInsert procedure with twelve arguments and yields its result as
        /// nullable decimals. The names given to each ObjectParameter must match the function
        /// import's parameter names. For example, siteId 4 with nickname null produces SiteId = 4
        /// and a string-typed Nickname that carries no value.
        /// </summary>
        public ObjectResult<Nullable<decimal>> uspSubjectInsert(Nullable<int> siteId, string nickname, string familyId, string notes, string nIMHID, string gender, Nullable<int> yearBorn, Nullable<int> status, Nullable<int> sortOrder, string firstName, string lastName, string dateOfBirth)
        {
            ObjectParameter siteIdParameter;
            if (siteId.HasValue)
            {
                siteIdParameter = new ObjectParameter("SiteId", siteId);
            }
            else
            {
                // Supplying the type instead of a value still gives the parameter its database
                // type, so the procedure receives a typed NULL rather than an untyped one.
                siteIdParameter = new ObjectParameter("SiteId", typeof(int));
            }
            ObjectParameter nicknameParameter;
            if (nickname != null)
            {
                nicknameParameter = new ObjectParameter("Nickname", nickname);
            }
            else
            {
                // The same null-to-typed-NULL rule applies to every string argument below; an
                // empty string is not null and is sent as it is.
                nicknameParameter = new ObjectParameter("Nickname", typeof(string));
            }
            ObjectParameter familyIdParameter;
            if (familyId != null)
            {
                familyIdParameter = new ObjectParameter("FamilyId", familyId);
            }
            else
            {
                familyIdParameter = new ObjectParameter("FamilyId", typeof(string));
            }
            ObjectParameter notesParameter;
            if (notes != null)
            {
                notesParameter = new ObjectParameter("Notes", notes);
            }
            else
            {
                notesParameter = new ObjectParameter("Notes", typeof(string));
            }
            ObjectParameter nIMHIDParameter;
            if (nIMHID != null)
            {
                nIMHIDParameter = new ObjectParameter("NIMHID", nIMHID);
            }
            else
            {
                nIMHIDParameter = new ObjectParameter("NIMHID", typeof(string));
            }
            ObjectParameter genderParameter;
            if (gender != null)
            {
                genderParameter = new ObjectParameter("Gender", gender);
            }
            else
            {
                genderParameter = new ObjectParameter("Gender", typeof(string));
            }
            ObjectParameter yearBornParameter;
            if (yearBorn.HasValue)
            {
                yearBornParameter = new ObjectParameter("YearBorn", yearBorn);
            }
            else
            {
                // Nullable ints take the HasValue branch, so yearBorn 0 is sent as 0 and only a
                // missing value becomes NULL.
                yearBornParameter = new ObjectParameter("YearBorn", typeof(int));
            }
            ObjectParameter statusParameter;
            if (status.HasValue)
            {
                statusParameter = new ObjectParameter("Status", status);
            }
            else
            {
                statusParameter = new ObjectParameter("Status", typeof(int));
            }
            ObjectParameter sortOrderParameter;
            if (sortOrder.HasValue)
            {
                sortOrderParameter = new ObjectParameter("SortOrder", sortOrder);
            }
            else
            {
                sortOrderParameter = new ObjectParameter("SortOrder", typeof(int));
            }
            ObjectParameter firstNameParameter;
            if (firstName != null)
            {
                firstNameParameter = new ObjectParameter("FirstName", firstName);
            }
            else
            {
                firstNameParameter = new ObjectParameter("FirstName", typeof(string));
            }
            ObjectParameter lastNameParameter;
            if (lastName != null)
            {
                lastNameParameter = new ObjectParameter("LastName", lastName);
            }
            else
            {
                lastNameParameter = new ObjectParameter("LastName", typeof(string));
            }
            ObjectParameter dateOfBirthParameter;
            if (dateOfBirth != null)
            {
                // dateOfBirth travels as a string unchanged; nothing here parses or checks its
                // format, so the procedure receives exactly the caller's text.
                dateOfBirthParameter = new ObjectParameter("DateOfBirth", dateOfBirth);
            }
            else
            {
                dateOfBirthParameter = new ObjectParameter("DateOfBirth", typeof(string));
            }
            // ExecuteFunction runs the procedure at once, and the returned ObjectResult can be
            // enumerated only once. A caller that needs the value twice must copy it first, for
            // example with FirstOrDefault or ToList.
            return base.ExecuteFunction<Nullable<decimal>>("uspSubjectInsert", siteIdParameter, nicknameParameter, familyIdParameter, notesParameter, nIMHIDParameter, genderParameter, yearBornParameter, statusParameter, sortOrderParameter, firstNameParameter, lastNameParameter, dateOfBirthParameter);
        }

        /// <summary>
        /// Finds subjects by site and first and last name through the procedure. The rows are
        /// materialized as Subject entities and, under the default merge option, tracked by this
        /// context like entities loaded from the Subjects set.
        /// </summary>
        public ObjectResult<Subject> uspSubjectFindByFirstLastName(Nullable<int> siteId, string firstName, string lastName)
        {
            ObjectParameter siteIdParameter;
            if (siteId.HasValue)
            {
                siteIdParameter = new ObjectParameter("SiteId", siteId);
            }
            else
            {
                siteIdParameter = new ObjectParameter("SiteId", typeof(int));
            }
            ObjectParameter firstNameParameter;
            if (firstName != null)
            {
                firstNameParameter = new ObjectParameter("FirstName", firstName);
            }
            else
            {
                // A null name is still sent, as a typed NULL; this method does not reject it or
                // skip the call.
                firstNameParameter = new ObjectParameter("FirstName", typeof(string));
            }
            ObjectParameter lastNameParameter;
            if (lastName != null)
            {
                lastNameParameter = new ObjectParameter("LastName", lastName);
            }
            else
            {
                lastNameParameter = new ObjectParameter("LastName", typeof(string));
            }
            return base.ExecuteFunction<Subject>("uspSubjectFindByFirstLastName", siteIdParameter, firstNameParameter, lastNameParameter);
        }

        /// <summary>
        /// Loads subjects for one id as a sequence of tracked Subject entities; a null subjectId is
        /// passed on as a NULL SubjectId rather than caught here.
        /// </summary>
        public ObjectResult<Subject> uspGetSubjectById(Nullable<int> subjectId)
        {
            ObjectParameter subjectIdParameter;
            if (subjectId.HasValue)
            {
                subjectIdParameter = new ObjectParameter("SubjectId", subjectId);
            }
            else
            {
                subjectIdParameter = new ObjectParameter("SubjectId", typeof(int));
            }
            return base.ExecuteFunction<Subject>("uspGetSubjectById", subjectIdParameter);
        }

        /// <summary>
        /// Same pattern as uspGetSubjectById, keyed by SiteId and returning every row the procedure
        /// yields for that site.
        /// </summary>
        public ObjectResult<Subject> uspGetSubjectBySiteId(Nullable<int> siteId)
        {
            ObjectParameter siteIdParameter;
            if (siteId.HasValue)
            {
                siteIdParameter = new ObjectParameter("SiteId", siteId);
            }
            else
            {
                siteIdParameter = new ObjectParameter("SiteId", typeof(int));
            }
            return base.ExecuteFunction<Subject>("uspGetSubjectBySiteId", siteIdParameter);
        }

        /// <summary>
        /// Takes the same twelve subject fields as uspSubjectInsert with SubjectId added in front,
        /// and yields nullable ints instead of decimals. Because each null becomes a NULL
        /// parameter, whether a null field clears a stored value or leaves it untouched is decided
        /// by the procedure.
        /// </summary>
        public ObjectResult<Nullable<int>> uspSubjectUpdate(Nullable<int> subjectId, Nullable<int> siteId, string nickname, string familyId, string notes, string nIMHID, string gender, Nullable<int> yearBorn, Nullable<int> status, Nullable<int> sortOrder, string firstName, string lastName, string dateOfBirth)
        {
            ObjectParameter subjectIdParameter;
            if (subjectId.HasValue)
            {
                subjectIdParameter = new ObjectParameter("SubjectId", subjectId);
            }
            else
            {
                // A missing subjectId is not treated as an error here; the procedure receives a
                // NULL SubjectId.
                subjectIdParameter = new ObjectParameter("SubjectId", typeof(int));
            }
            ObjectParameter siteIdParameter;
            if (siteId.HasValue)
            {
                siteIdParameter = new ObjectParameter("SiteId", siteId);
            }
            else
            {
                siteIdParameter = new ObjectParameter("SiteId", typeof(int));
            }
            ObjectParameter nicknameParameter;
            if (nickname != null)
            {
                nicknameParameter = new ObjectParameter("Nickname", nickname);
            }
            else
            {
                nicknameParameter = new ObjectParameter("Nickname", typeof(string));
            }
            ObjectParameter familyIdParameter;
            if (familyId != null)
            {
                familyIdParameter = new ObjectParameter("FamilyId", familyId);
            }
            else
            {
                familyIdParameter = new ObjectParameter("FamilyId", typeof(string));
            }
            ObjectParameter notesParameter;
            if (notes != null)
            {
                notesParameter = new ObjectParameter("Notes", notes);
            }
            else
            {
                notesParameter = new ObjectParameter("Notes", typeof(string));
            }
            ObjectParameter nIMHIDParameter;
            if (nIMHID != null)
            {
                nIMHIDParameter = new ObjectParameter("NIMHID", nIMHID);
            }
            else
            {
                nIMHIDParameter = new ObjectParameter("NIMHID", typeof(string));
            }
            ObjectParameter genderParameter;
            if (gender != null)
            {
                genderParameter = new ObjectParameter("Gender", gender);
            }
            else
            {
                genderParameter = new ObjectParameter("Gender", typeof(string));
            }
            ObjectParameter yearBornParameter;
            if (yearBorn.HasValue)
            {
                yearBornParameter = new ObjectParameter("YearBorn", yearBorn);
            }
            else
            {
                yearBornParameter = new ObjectParameter("YearBorn", typeof(int));
            }
            ObjectParameter statusParameter;
            if (status.HasValue)
            {
                statusParameter = new ObjectParameter("Status", status);
            }
            else
            {
                statusParameter = new ObjectParameter("Status", typeof(int));
            }
            ObjectParameter sortOrderParameter;
            if (sortOrder.HasValue)
            {
                sortOrderParameter = new ObjectParameter("SortOrder", sortOrder);
            }
            else
            {
                sortOrderParameter = new ObjectParameter("SortOrder", typeof(int));
            }
            ObjectParameter firstNameParameter;
            if (firstName != null)
            {
                firstNameParameter = new ObjectParameter("FirstName", firstName);
            }
            else
            {
                firstNameParameter = new ObjectParameter("FirstName", typeof(string));
            }
            ObjectParameter lastNameParameter;
            if (lastName != null)
            {
                lastNameParameter = new ObjectParameter("LastName", lastName);
            }
            else
            {
                lastNameParameter = new ObjectParameter("LastName", typeof(string));
            }
            ObjectParameter dateOfBirthParameter;
            if (dateOfBirth != null)
            {
                dateOfBirthParameter = new ObjectParameter("DateOfBirth", dateOfBirth);
            }
            else
            {
                dateOfBirthParameter = new ObjectParameter("DateOfBirth", typeof(string));
            }
            // Arguments are passed in the method's own parameter order with SubjectId first; the
            // same once-only ObjectResult rule applies to the returned values.
            return base.ExecuteFunction<Nullable<int>>("uspSubjectUpdate", subjectIdParameter, siteIdParameter, nicknameParameter, familyIdParameter, notesParameter, nIMHIDParameter, genderParameter, yearBornParameter, statusParameter, sortOrderParameter, firstNameParameter, lastNameParameter, dateOfBirthParameter);
        }

        #endregion
    }
}

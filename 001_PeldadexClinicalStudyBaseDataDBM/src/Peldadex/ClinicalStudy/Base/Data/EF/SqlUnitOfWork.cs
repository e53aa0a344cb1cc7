/*
 * Wraps a single ClinicalStudyBaseEntities object context, built from the configured connection
 * string, and exposes each entity table as an IObjectSet created from that context. Because every
 * set comes from the same context, entities added, changed or removed through any set share one
 * change tracker, and one Commit writes them all in a single SaveChanges call. Lazy loading is on
 * from construction, and LazyLoadingOn can switch it for every set at once. Callers create the
 * unit of work, work through the sets, call Commit, and then Dispose it, which disposes the shared
 * context.
 */
using System.Data.Objects;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using System.Configuration;



namespace Peldadex.ClinicalStudy.Base.Data.EF
{
    public class SqlUnitOfWork : IUnitOfWork, System.IDisposable
    {
        /// <summary>
        /// Key into the connectionStrings section of the application configuration, read once in
        /// the constructor.
        /// </summary>
        private const string ConnectionStringName = "ClinicalStudyBaseEntities";
        /// <summary>
        /// The only context this class holds; every set property, Commit, DbContext and Context go
        /// through it, so their tracked objects are the same instances.
        /// </summary>
        private readonly ClinicalStudyBaseEntities _context;

        public SqlUnitOfWork()
        {
            // If no entry has this name, the ConfigurationManager indexer returns null and reading
            // ConnectionString throws a NullReferenceException, so construction fails before any
            // context exists.
            var connectionString = ConfigurationManager.ConnectionStrings[ConnectionStringName].ConnectionString;
            _context = new ClinicalStudyBaseEntities(connectionString);
            // With lazy loading on, a navigation property left unloaded is fetched from the
            // database the first time it is read, instead of staying null or empty.
            _context.ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// Disposing the context ends this unit of work: sets taken from it, Commit, and both
        /// context properties then refer to a disposed context.
        /// </summary>
        public void Dispose()
        {
            _context.Dispose();
        }

        public void Commit()
        {
            // Saves every pending insert, update and delete the shared context tracks, whichever
            // set it came through. The count SaveChanges returns is dropped, and any exception it
            // raises reaches the caller.
            _context.SaveChanges();
        }

        /// <summary>
        /// The same context object, typed as the base ObjectContext for callers that need
        /// context-level calls the sets do not offer.
        /// </summary>
        public ObjectContext DbContext
        {
            get
            {
                return _context;
            }
        }

        /// <summary>
        /// Each read calls CreateObjectSet again and returns a new set object, but every one is
        /// bound to the shared context, so an entity added through one read is tracked like one
        /// added through another.
        /// </summary>
        public IObjectSet<Answer> Answers
        {
            get { return _context.CreateObjectSet<Answer>(); }
        }

        public IObjectSet<Appointment> Appointments
        {
            get { return _context.CreateObjectSet<Appointment>(); }
        }

        public IObjectSet<AppointmentForm> AppointmentForms
        {
            get { return _context.CreateObjectSet<AppointmentForm>(); }
        }

        public IObjectSet<Arm> Arms
        {
            get { return _context.CreateObjectSet<Arm>(); }
        }

        public IObjectSet<AppUser> AppUsers
        {
            get { return _context.CreateObjectSet<AppUser>(); }
        }

        public IObjectSet<Code> Codes
        {
            get { return _context.CreateObjectSet<Code>(); }
        }

        public IObjectSet<Drug> Drugs
        {
            get { return _context.CreateObjectSet<Drug>(); }
        }

        public IObjectSet<DrugCategory> DrugCategories
        {
            get { return _context.CreateObjectSet<DrugCategory>(); }
        }

        public IObjectSet<DrugClass> DrugClasses
        {
            get { return _context.CreateObjectSet<DrugClass>(); }
        }

        public IObjectSet<Form> Forms
        {
            get { return _context.CreateObjectSet<Form>(); }
        }

        public IObjectSet<FormAnswer> FormAnswers
        {
            get { return _context.CreateObjectSet<FormAnswer>(); }
        }

        public IObjectSet<Question> Questions
        {
            get { return _context.CreateObjectSet<Question>(); }
        }

        public IObjectSet<Setting> Settings
        {
            get { return _context.CreateObjectSet<Setting>(); }
        }

        public IObjectSet<Subject> Subjects
        {
            get { return _context.CreateObjectSet<Subject>(); }
        }

        /// <summary>
        /// Returns a set of the same entity type as RecreationalDrugOrSubstances below, so both
        /// names reach the same table and the same tracked objects.
        /// </summary>
        public IObjectSet<RecreationalDrugOrSubstance> Substances
        {
            get { return _context.CreateObjectSet<RecreationalDrugOrSubstance>(); }
        }

        public IObjectSet<Site> Sites
        {
            get { return _context.CreateObjectSet<Site>(); }
        }

        public IObjectSet<Visit> Visits
        {
            get { return _context.CreateObjectSet<Visit>(); }
        }

        public IObjectSet<VisitForm> VisitForms
        {
            get { return _context.CreateObjectSet<VisitForm>(); }
        }

        /// <summary>
        /// Reads and writes the shared context's option directly, so a change here affects every
        /// set, including ones already handed out.
        /// </summary>
        public bool LazyLoadingOn
        {
            get { return _context.ContextOptions.LazyLoadingEnabled; }
            set { _context.ContextOptions.LazyLoadingEnabled = value; }
        }
        public IObjectSet<QuestionType> QuestionTypes
        {
            get { return _context.CreateObjectSet<QuestionType>(); }
        }

        public IObjectSet<FieldDataType> FieldDataTypes
        {
            get { return _context.CreateObjectSet<FieldDataType>(); }
        }
        
        #region asp.net providers

        public IObjectSet<aspnetMembership> AspNetMembership
        {
            get { return _context.CreateObjectSet<aspnetMembership>(); }
        }

        public IObjectSet<aspnetRoles> AspNetRoles
        {
            get { return _context.CreateObjectSet<aspnetRoles>(); }
        }

        public IObjectSet<aspnetUsersInRoles> AspNetUsersInRoles
        {
            get { return _context.CreateObjectSet<aspnetUsersInRoles>(); }
        }

        public IObjectSet<aspnetUsers> AspNetUsers
        {
            get { return _context.CreateObjectSet<aspnetUsers>(); }
        }
        public IObjectSet<CodeType> CodeTypes
        {
            get { return _context.CreateObjectSet<CodeType>(); }
        }

        public IObjectSet<FormVisibilityByVisitForSubject> FormsVisibilityByVisitForSubject
        {
            get { return _context.CreateObjectSet<FormVisibilityByVisitForSubject>(); }
        }

        public IObjectSet<RecreationalDrugOrSubstance> RecreationalDrugOrSubstances
        {
            get { return _context.CreateObjectSet<RecreationalDrugOrSubstance>(); }
        }

        public IObjectSet<SubjectAltNumber> SubjectAltNumbers
        {
            get { return _context.CreateObjectSet<SubjectAltNumber>(); }
        }

        public IObjectSet<SubjectDrug> SubjectDrugs
        {
            get { return _context.CreateObjectSet<SubjectDrug>(); }
        }


        public IObjectSet<VisitType> VisitTypes
        {
            get { return _context.CreateObjectSet<VisitType>(); }
        }

        public IObjectSet<VisitStep> VisitSteps
        {
            get { return _context.CreateObjectSet<VisitStep>(); }
        }

        public IObjectSet<VisitStepVisitSequence> VisitStepVisitSequences
        {
            get { return _context.CreateObjectSet<VisitStepVisitSequence>(); }
        }
        #endregion

        /// <summary>
        /// The unit of work's own context, so the stored procedures run beside its sets and
        /// Commit saves what they change.
        /// </summary>
        public ClinicalStudyBaseEntities Context
        {
            // The same object as DbContext, typed as the generated context class so its own
            // members can be reached without a cast.
            get { return _context; }
        }

    }
}

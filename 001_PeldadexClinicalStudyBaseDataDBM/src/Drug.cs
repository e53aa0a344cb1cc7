/*
 * Models a drug row that belongs to a required drug class and an optional drug type, and holds the
 * subject-drug rows that refer to it. Each foreign key setter drops a navigation reference whose
 * key no longer matches. Each navigation setter moves this drug from the old parent's Drugs
 * collection to the new one and copies the parent's key back into the id. SubjectDrugs is a
 * FixupCollection whose change events set or clear the Drug reference on each item. The _settingFK
 * flag stops a cleared DrugType from nulling DrugTypeId while that id is being set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    public class Drug
    {
        public virtual int DrugId { get; set; }

        private int _drugClassId;
        public virtual int DrugClassId
        {
            get { return _drugClassId; }
            set
            {
                try
                {
                    _settingFK = true;
                    if (_drugClassId != value)
                    {
                        // Example: with DrugClass.DrugClassId 3, assigning 4 clears DrugClass,
                        // which removes this drug from class 3's Drugs, and then stores 4.
                        if (DrugClass != null && DrugClass.DrugClassId != value)
                        {
                            DrugClass = null;
                        }
                        _drugClassId = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }

        private int? _drugTypeId;
        public virtual int? DrugTypeId
        {
            get { return _drugTypeId; }
            set
            {
                try
                {
                    // The flag keeps FixupDrugType from writing null back into this id when the
                    // mismatched DrugType is cleared below.
                    _settingFK = true;
                    if (_drugTypeId != value)
                    {
                        if (DrugType != null && DrugType.DrugTypeId != value)
                        {
                            DrugType = null;
                        }
                        _drugTypeId = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }

        public virtual string Name { get; set; }
        public virtual string Description { get; set; }
        public virtual string Directions { get; set; }
        public virtual int SortOrder { get; set; }
        public virtual int Status { get; set; }
        public virtual DateTime CreatedOn { get; set; }
        public virtual DateTime? UpdatedOn { get; set; }

        private DrugClass _drugClass;
        public virtual DrugClass DrugClass
        {
            get { return _drugClass; }
            set
            {
                if (!ReferenceEquals(_drugClass, value))
                {
                    var previousValue = _drugClass;
                    _drugClass = value;
                    FixupDrugClass(previousValue);
                }
            }
        }

        private DrugType _drugType;
        public virtual DrugType DrugType
        {
            get { return _drugType; }
            set
            {
                if (!ReferenceEquals(_drugType, value))
                {
                    var previousValue = _drugType;
                    _drugType = value;
                    FixupDrugType(previousValue);
                }
            }
        }

        private ICollection<SubjectDrug> _subjectDrugs;
        public virtual ICollection<SubjectDrug> SubjectDrugs
        {
            get
            {
                if (_subjectDrugs == null)
                {
                    // The collection is created lazily and hooked to FixupSubjectDrugs, so items
                    // added through this getter get their Drug set to this drug.
                    var newCollection = new FixupCollection<SubjectDrug>();
                    newCollection.CollectionChanged += FixupSubjectDrugs;
                    _subjectDrugs = newCollection;
                }
                return _subjectDrugs;
            }
            set
            {
                if (!ReferenceEquals(_subjectDrugs, value))
                {
                    // The handler moves from the old FixupCollection to the new one; a plain
                    // ICollection assigned here gets no handler, and its items are not fixed up.
                    var previousValue = _subjectDrugs as FixupCollection<SubjectDrug>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupSubjectDrugs;
                    }
                    _subjectDrugs = value;
                    var newValue = value as FixupCollection<SubjectDrug>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupSubjectDrugs;
                    }
                }
            }
        }

        /// <summary>
        /// DrugClassId is a non-nullable int, so there is no else branch: clearing DrugClass leaves
        /// the id at its last value, unlike FixupDrugType.
        /// </summary>
        private void FixupDrugClass(DrugClass previousValue)
        {
            if (previousValue != null && previousValue.Drugs.Contains(this))
            {
                previousValue.Drugs.Remove(this);
            }
            if (DrugClass != null)
            {
                if (!DrugClass.Drugs.Contains(this))
                {
                    DrugClass.Drugs.Add(this);
                }
                if (DrugClassId != DrugClass.DrugClassId)
                {
                    // Copying the key after attaching means the DrugClassId setter sees a matching
                    // DrugClass and keeps it.
                    DrugClassId = DrugClass.DrugClassId;
                }
            }
        }

        /// <summary>
        /// Example: setting DrugType to null directly takes this drug out of the old type's Drugs
        /// and, with _settingFK false, sets DrugTypeId to null. Reached from the DrugTypeId setter
        /// instead, the flag is true, and the id is left for that setter to store.
        /// </summary>
        private void FixupDrugType(DrugType previousValue)
        {
            if (previousValue != null && previousValue.Drugs.Contains(this))
            {
                previousValue.Drugs.Remove(this);
            }
            if (DrugType != null)
            {
                if (!DrugType.Drugs.Contains(this))
                {
                    DrugType.Drugs.Add(this);
                }
                if (DrugTypeId != DrugType.DrugTypeId)
                {
                    DrugTypeId = DrugType.DrugTypeId;
                }
            }
            else if (!_settingFK)
            {
                DrugTypeId = default(int?);
            }
        }

        private void FixupSubjectDrugs(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (SubjectDrug item in e.NewItems)
                {
                    item.Drug = this;
                }
            }

            if (e.OldItems != null)
            {
                foreach (SubjectDrug item in e.OldItems)
                {
                    // Only items still pointing at this drug are detached, so an item already
                    // moved to another drug keeps that link.
                    if (ReferenceEquals(item.Drug, this))
                    {
                        item.Drug = null;
                    }
                }
            }
        }

        /// <summary>
        /// Set by both foreign key setters but read only in FixupDrugType.
        /// </summary>
        private bool _settingFK = false;
    }
}

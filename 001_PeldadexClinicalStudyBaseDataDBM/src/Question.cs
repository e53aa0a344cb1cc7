/*
 * Holds one question row in memory and keeps its links to a Form, a QuestionType, a FieldDataType
 * and a set of Answer objects consistent from both sides. Each reference setter stores the new
 * object first and then calls its Fixup method. That method takes this question out of the
 * previous owner's Questions collection, adds it to the new owner's, and copies the owner's key
 * into the matching id property. Each id setter in turn drops a loaded reference whose key no
 * longer matches the new id. The Answers collection is created lazily and reports its changes to
 * FixupAnswers, which points added answers at this question and detaches removed ones.
 */
namespace Peldadex.ClinicalStudy.Base.Data.DBModel {
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Data.Objects.DataClasses;
    using System.Linq;
    
    public class Question {

        #region Private Members

        private int _formId;
        private int _questionTypeId;
        private int _fieldDataTypeId;
        private int _questionId;
        private System.Nullable<int> _labtestId;
        private string _questionText;
        private string _code;
        private string _directions;
        private int _sortOrder;
        private string _header;
        private string _trailer;
        private int _status;
        private bool _isRequired;
        private System.DateTime _createdOn;
        private System.DateTime _updatedOn;
        private string _createdBy;
        private string _updatedBy;
        private System.Nullable<int> _parentQuestionId;
    
        #endregion

        #region Foreign Properties
    
        /// <summary>
        /// Assigning the same id returns at once, which also ends the calls back and forth between
        /// this setter and FixupForm. For a different id, a loaded Form whose FormId differs is
        /// cleared first. For example, with Form.FormId 7, setting 9 nulls Form, whose setter
        /// removes this question from that form's Questions, and only then is 9 stored.
        /// </summary>
        public virtual int FormId {
            get { return _formId; }
            set {
                if (this._formId != value)
                {
                    if (this.Form != null && this.Form.FormId != value)
                    {
                        this.Form = null;
                    }
                    this._formId = value;
                }
            }
        }
    
        /// <summary>
        /// Same pattern as FormId: a QuestionType whose key differs from the new value is dropped
        /// before the id is stored, and an equal value does nothing.
        /// </summary>
        public virtual int QuestionTypeId {
            get { return _questionTypeId; }
            set {
                if (this._questionTypeId != value)
                {
                    if (this.QuestionType != null && this.QuestionType.QuestionTypeId != value)
                    {
                        this.QuestionType = null;
                    }
                    this._questionTypeId = value;
                }
            }
        }
    
        /// <summary>
        /// Same pattern again for FieldDataType and its key.
        /// </summary>
        public virtual int FieldDataTypeId {
            get { return _fieldDataTypeId; }
            set {
                if (this._fieldDataTypeId != value)
                {
                    if (this.FieldDataType != null && this.FieldDataType.FieldDataTypeId != value)
                    {
                        this.FieldDataType = null;
                    }
                    this._fieldDataTypeId = value;
                }
            }
        }
    
        #endregion

        #region Public Properties

        public virtual int QuestionId {
            get { return this._questionId; }
            set { this._questionId = value; }
        }

        /// <summary>
        /// Nullable key with no navigation property or fixup behind it, so any value, null
        /// included, is stored as given.
        /// </summary>
        public virtual Nullable<int> LabtestId {
            get { return this._labtestId; }
            set { this._labtestId = value; }
        }

        public virtual string QuestionText {
            get { return this._questionText; }
            set { this._questionText = value; }
        }

        public virtual string Code {
            get { return this._code; }
            set { this._code = value; }
        }

        public virtual string Directions {
            get { return this._directions; }
            set { this._directions = value; }
        }

        public virtual int SortOrder {
            get { return this._sortOrder; }
            set { this._sortOrder = value; }
        }

        public virtual string Header {
            get { return this._header; }
            set { this._header = value; }
        }

        public virtual string Trailer {
            get { return this._trailer; }
            set { this._trailer = value; }
        }

        public virtual int Status {
            get { return this._status; }
            set { this._status = value; }
        }

        public virtual bool IsRequired {
            get { return this._isRequired; }
            set { this._isRequired = value; }
        }

        public virtual DateTime CreatedOn {
            get { return this._createdOn; }
            set { this._createdOn = value; }
        }

        public virtual DateTime UpdatedOn {
            get { return this._updatedOn; }
            set { this._updatedOn = value; }
        }

        public virtual string CreatedBy {
            get { return this._createdBy; }
            set { this._createdBy = value; }
        }

        public virtual string UpdatedBy {
            get { return this._updatedBy; }
            set { this._updatedBy = value; }
        }

        public virtual Nullable<int> ParentQuestionId {
            get { return this._parentQuestionId; }
            set { this._parentQuestionId = value; }
        }

        #endregion

        #region Public Navigation Properties
        private ICollection<Answer> _answers;
        
        public virtual ICollection<Answer> Answers
        {
            get
            {
                // The first read builds a FixupCollection and subscribes FixupAnswers to it, so
                // the getter does not return null even after null was assigned.
                if (_answers == null)
                {
                    var newCollection = new FixupCollection<Answer>();
                    newCollection.CollectionChanged += FixupAnswers;
                    _answers = newCollection;
                }
                return _answers;
            }
            set
            {
                // Swapping collections moves the handler: the old FixupCollection is unsubscribed
                // so its later changes no longer touch this question. The new value is subscribed
                // only if it is a FixupCollection; any other ICollection is stored without a
                // handler.
                if (!ReferenceEquals(_answers, value))
                {
                    var previousValue = _answers as FixupCollection<Answer>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupAnswers;
                    }
                    _answers = value;
                    var newValue = value as FixupCollection<Answer>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupAnswers;
                    }
                }
            }
        }
        private FieldDataType _fieldDataType;
        
        public virtual FieldDataType FieldDataType
        {
            get
            {
                return _fieldDataType;
            }
            set
            {
                // Reference check, not equality: assigning the instance already held does nothing,
                // so FixupFieldDataType runs only on a real change.
                if (!ReferenceEquals(_fieldDataType, value))
                {
                    // The old value is saved before the field is overwritten because the fixup
                    // needs it to leave the old owner's Questions, while it reads the new owner
                    // from the property.
                    var previousValue = _fieldDataType;
                    _fieldDataType = value;
                    FixupFieldDataType(previousValue);
                }
            }
        }
        private QuestionType _questionType;
        
        public virtual QuestionType QuestionType
        {
            get
            {
                return _questionType;
            }
            set
            {
                if (!ReferenceEquals(_questionType, value))
                {
                    var previousValue = _questionType;
                    _questionType = value;
                    FixupQuestionType(previousValue);
                }
            }
        }
        private Form _form;
        
        public virtual Form Form
        {
            get
            {
                return _form;
            }
            set
            {
                if (!ReferenceEquals(_form, value))
                {
                    var previousValue = _form;
                    // _form must hold the new form before FixupForm runs: the FormId setter it may
                    // call compares against Form.FormId, and finding a matching key there keeps
                    // the reference instead of clearing it.
                    _form = value;
                    FixupForm(previousValue);
                }
            }
        }

        #endregion

        #region Association Fixup
        
        /// <summary>
        /// Removal from the old owner is guarded by Contains, and the add is skipped when this
        /// question is already present, so repeat calls add no duplicate entries. When the new
        /// value is null, the old link is dropped but FieldDataTypeId keeps its last value.
        /// </summary>
        private void FixupFieldDataType(FieldDataType previousValue)
        {
            if (previousValue != null && previousValue.Questions.Contains(this))
            {
                previousValue.Questions.Remove(this);
            }
        
            if (FieldDataType != null)
            {
                if (!FieldDataType.Questions.Contains(this))
                {
                    FieldDataType.Questions.Add(this);
                }
                // For example, _fieldDataTypeId 3 and a new FieldDataType with key 5 give
                // FieldDataTypeId 5, and the id setter keeps the reference because its key now
                // matches.
                if (FieldDataTypeId != FieldDataType.FieldDataTypeId)
                {
                    FieldDataTypeId = FieldDataType.FieldDataTypeId;
                }
            }
        }
        /// <summary>
        /// Same steps as FixupFieldDataType, applied to QuestionType and QuestionTypeId.
        /// </summary>
        private void FixupQuestionType(QuestionType previousValue)
        {
            if (previousValue != null && previousValue.Questions.Contains(this))
            {
                previousValue.Questions.Remove(this);
            }
        
            if (QuestionType != null)
            {
                if (!QuestionType.Questions.Contains(this))
                {
                    QuestionType.Questions.Add(this);
                }
                if (QuestionTypeId != QuestionType.QuestionTypeId)
                {
                    QuestionTypeId = QuestionType.QuestionTypeId;
                }
            }
        }
        /// <summary>
        /// Same steps for Form: leave the old form's Questions, join the new one's, then sync
        /// FormId.
        /// </summary>
        private void FixupForm(Form previousValue)
        {
            if (previousValue != null && previousValue.Questions.Contains(this))
            {
                previousValue.Questions.Remove(this);
            }
        
            if (Form != null)
            {
                if (!Form.Questions.Contains(this))
                {
                    Form.Questions.Add(this);
                }
                if (FormId != Form.FormId)
                {
                    FormId = Form.FormId;
                }
            }
        }
        
        /// <summary>
        /// Every added answer is pointed at this question. A removed answer is detached only if it
        /// still points here, so an answer already moved to another question keeps that link.
        /// </summary>
        private void FixupAnswers(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Answer item in e.NewItems)
                {
                    item.Question = this;
                }
            }
            if (e.OldItems != null)
            {
                foreach (Answer item in e.OldItems)
                {
                    if (ReferenceEquals(item.Question, this))
                    {
                        item.Question = null;
                    }
                }
            }
        }
        
        #endregion
    }
}

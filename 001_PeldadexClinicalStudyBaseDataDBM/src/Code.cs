/*
 * Keeps one code entry's link to its CodeType consistent from both ends. The CodeTypeId key and
 * the CodeType reference stay in step, and the entry is moved between the old and new CodeType's
 * Codes collections. Assigning the reference runs FixupCodeType, which may rewrite the key.
 * Assigning a key that disagrees with the current reference drops that reference first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    public class Code
    {
        #region Primitive Properties
    
        public virtual int CodeId {get; set;}
    
        public virtual int CodeTypeId
        {
            get { return _codeTypeId; }
            set
            {
                if (_codeTypeId != value)
                {
                    // Example: CodeType has id 5 and CodeTypeId is set to 7, so the reference is
                    // cleared before the key changes, which takes this entry out of that type's
                    // Codes. When FixupCodeType writes the reference's own id here, this test is
                    // false and the reference is kept.
                    if (this.CodeType != null && this.CodeType.CodeTypeId != value)
                    {
                        this.CodeType = null;
                    }
                    _codeTypeId = value;
                }
            }
        }
        private int _codeTypeId;
    
        public virtual int EnumId {get; set;}
    
        public virtual int SortOrder {get; set;}
    
        public virtual string Name {get; set;}
    
        public virtual string Description {get; set;}

        #endregion

        #region Navigation Properties
    
        public virtual CodeType CodeType
        {
            get { return _codeType; }
            set
            {
                if (!ReferenceEquals(_codeType, value))
                {
                    var previousValue = _codeType;
                    // The field is updated before the fixup runs, so that both CodeType and the
                    // CodeTypeId setter already see the new object.
                    _codeType = value;
                    FixupCodeType(previousValue);
                }
            }
        }
        private CodeType _codeType;

        #endregion

        #region Association Fixup
    
        private void FixupCodeType(CodeType previousValue)
        {
            if (previousValue != null && previousValue.Codes.Contains(this))
            {
                previousValue.Codes.Remove(this);
            }
    
            if (this.CodeType != null)
            {
                if (!this.CodeType.Codes.Contains(this))
                {
                    this.CodeType.Codes.Add(this);
                }
                if (CodeTypeId != this.CodeType.CodeTypeId)
                {
                    CodeTypeId = this.CodeType.CodeTypeId;
                }
            }
        }

        #endregion

    }
}

/*
 * Holds a named, described code type and the Code entries that belong to it, and keeps each Code's
 * CodeType reference matching membership in Codes. The Codes getter builds a FixupCollection on
 * first read and hooks FixupCodes to its CollectionChanged event. The setter moves that hook from
 * the old collection to the new one. FixupCodes then sets or clears the back-reference as items
 * come and go.
 */
using System.Collections.Generic;
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    public class CodeType
    {
    	
        #region Primitive Properties
        public virtual int CodeTypeId { get; set; }
        public virtual string Name { get; set; }
        public virtual string Description { get; set; }

        #endregion

    	#region Navigation Properties
    	private ICollection<Code> _codes;
        public virtual ICollection<Code> Codes
        {
            get
            {
                if (_codes == null)
                {
                    var newCollection = new FixupCollection<Code>();
                    newCollection.CollectionChanged += FixupCodes;
                    _codes = newCollection;
                }
                return _codes;
            }
            set
            {
                if (!ReferenceEquals(_codes, value))
                {
                    var previousValue = _codes as FixupCollection<Code>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupCodes;
                    }
                    _codes = value;
                    // A collection that is not a FixupCollection makes this cast null, so it gets
                    // no handler and later adds leave each Code's CodeType untouched.
                    var newValue = value as FixupCollection<Code>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupCodes;
                    }
                }
            }
        }

    	#endregion

    	#region Association Fixup
    
        private void FixupCodes(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Code item in e.NewItems)
                {
                    item.CodeType = this;
                }
            }

            if (e.OldItems != null)
            {
                foreach (Code item in e.OldItems)
                {
                    // Only a link that still points here is cleared, so a Code already moved to
                    // another CodeType keeps its new owner.
                    if (ReferenceEquals(item.CodeType, this))
                    {
                        item.CodeType = null;
                    }
                }
            }
        }

    	#endregion

	}
}

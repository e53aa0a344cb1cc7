/*
 * Holds one setting as plain properties: an integer key, a Name, a string Value and a Description,
 * with no relations or logic.
 */
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    public class Setting
    {
		#region Primitive Properties
	
		public virtual int SettingId
        {
            get;
            set;
        }
    
		public virtual string Name
        {
            get;
            set;
        }
    
		public virtual string Value
        {
            get;
            set;
        }
    
		public virtual string Description
        {
            get;
            set;
        }

		#endregion

    }
}

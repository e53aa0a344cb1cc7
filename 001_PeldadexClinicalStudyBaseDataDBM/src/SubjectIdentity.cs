/*
 * Holds a single nullable integer, Column1, which is null until assigned.
 */
namespace Peldadex.ClinicalStudy.Base.Data.DBModel
{
    using System;
    
    
    public class SubjectIdentity
    {

		#region Primitive Properties
	
		public Nullable<int> Column1
        {
            get;
            set;
        }

		#endregion

    }
}

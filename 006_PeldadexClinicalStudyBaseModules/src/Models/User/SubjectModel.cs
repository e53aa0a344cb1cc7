using System;
using System.Web.Mvc;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions;

namespace Peldadex.ClinicalStudy.Base.Modules.Models.User
{
    public class SubjectModel : Subject
    {
        /// <summary>
        /// A null DateOfBirth gives the stored year. Otherwise a positive stored year wins, else the
        /// year is parsed from DateOfBirth.
        /// </summary>
        public override int YearBorn
        {
            get
            {
                var dateOfBirthString = DateOfBirth;
                // Example: stored 0 and DateOfBirth "1970-05-02" give 1970. Parsing uses the
                // current culture and throws on text it cannot read.
                return dateOfBirthString == null ? base.YearBorn : (base.YearBorn > 0? base.YearBorn: DateTime.Parse(dateOfBirthString).Year);
            }
            set { base.YearBorn = value; }
        }
    }
}

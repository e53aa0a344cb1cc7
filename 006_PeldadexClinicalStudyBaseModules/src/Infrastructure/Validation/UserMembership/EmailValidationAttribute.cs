/*
 * Validates an email address by regular expression: dotted local-part segments, then domain labels
 * ending in a 2–6 letter suffix, or four dotted numbers with an optional port.
 */
using System.ComponentModel.DataAnnotations;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Validation.UserMembership
{
    public class EmailValidationAttribute : RegularExpressionAttribute
    {
        public EmailValidationAttribute()
            : base(@"^([\w\!\#$\%\&\'\*\+\-\/\=\?\^\`{\|\}\~]+\.)*[\w\!\#$\%\&\'\*\+\-\/\=\?\^\`{\|\}\~]+@((((([a-zA-Z0-9]{1}[a-zA-Z0-9\-]{0,62}[a-zA-Z0-9]{1})|[a-zA-Z])\.)+[a-zA-Z]{2,6})|(\d{1,3}\.){3}\d{1,3}(\:\d{1,5})?)$")
        {
        }
    }
}

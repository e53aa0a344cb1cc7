/*
 * Signs users in and out with ASP.NET forms authentication by writing or removing the
 * authentication cookie. Sign-in first requires a non-empty user name.
 */
using System;
using System.Web.Security;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Security;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Security
{
    /// <summary>
    /// Represents FormsAuthenticationService class.
    /// </summary>
    public class FormsAuthenticationService : IFormsAuthenticationService
    {
        public void SignIn(string userName, bool createPersistentCookie)
        {
            // The name is checked before any cookie is written, so a null or empty name never
            // reaches FormsAuthentication.
            if (String.IsNullOrEmpty(userName)) throw new ArgumentException("Value cannot be null or empty.", "userName");

            FormsAuthentication.SetAuthCookie(userName, createPersistentCookie);
        }

        public void SignOut()
        {
            FormsAuthentication.SignOut();
        }
    }
}

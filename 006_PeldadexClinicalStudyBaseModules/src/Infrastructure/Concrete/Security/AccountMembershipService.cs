/*
 * Wraps an ASP.NET MembershipProvider behind IMembershipService. Each method rejects null or empty
 * string arguments, then hands the call to the provider. The provider is fixed at construction,
 * and the configured Membership.Provider is used when none is passed.
 */
using System;
using System.Web.Security;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Security;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Security
{
    public class AccountMembershipService : IMembershipService
    {
        private readonly MembershipProvider _provider;

        /// <summary>
        /// Chains to the other constructor with null, which selects the default
        /// Membership.Provider.
        /// </summary>
        public AccountMembershipService() : this(null)
        {
        }

        public AccountMembershipService(MembershipProvider provider)
        {
            _provider = provider ?? Membership.Provider;
        }

        public int MinPasswordLength
        {
            get
            {
                return _provider.MinRequiredPasswordLength;
            }
        }

        public bool ValidateUser(string userName, string password)
        {
            // Missing credentials throw ArgumentException before the provider is asked, rather
            // than producing false.
            if (String.IsNullOrEmpty(userName)) throw new ArgumentException("Value cannot be null or empty.", "userName");
            if (String.IsNullOrEmpty(password)) throw new ArgumentException("Value cannot be null or empty.", "password");

            return _provider.ValidateUser(userName, password);
        }

        public MembershipCreateStatus CreateUser(string userName, string password, string email)
        {
            if (String.IsNullOrEmpty(userName)) throw new ArgumentException("Value cannot be null or empty.", "userName");
            if (String.IsNullOrEmpty(password)) throw new ArgumentException("Value cannot be null or empty.", "password");
            if (String.IsNullOrEmpty(email)) throw new ArgumentException("Value cannot be null or empty.", "email");

            MembershipCreateStatus status;
            // Password question, answer and provider user key are null, and isApproved is true, so
            // the account is usable at once; the outcome, such as a duplicate user name, comes
            // back in status.
            _provider.CreateUser(userName, password, email, null, null, true, null, out status);
            return status;
        }

        public bool ChangePassword(string userName, string oldPassword, string newPassword)
        {
            if (String.IsNullOrEmpty(userName)) throw new ArgumentException("Value cannot be null or empty.", "userName");
            if (String.IsNullOrEmpty(oldPassword)) throw new ArgumentException("Value cannot be null or empty.", "oldPassword");
            if (String.IsNullOrEmpty(newPassword)) throw new ArgumentException("Value cannot be null or empty.", "newPassword");

            try {
                // Passing true marks the user as online, which has the provider update the user's
                // last-activity time.
                MembershipUser currentUser = _provider.GetUser(userName, true /* userIsOnline */);
                // An unknown user name gives false instead of an exception.
                return currentUser != null && currentUser.ChangePassword(oldPassword, newPassword);
            }
            catch (ArgumentException) {
                return false;
            }
            catch(MembershipPasswordException) {
                return false;
            }
        }
    }
}

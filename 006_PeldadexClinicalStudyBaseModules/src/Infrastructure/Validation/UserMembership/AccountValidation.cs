/*
 * Turns the MembershipCreateStatus of a failed account creation into a sentence shown to the user.
 */
using System.Web.Security;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Validation.UserMembership
{
    public static class AccountValidation
    {
        /// <summary>
        /// The message shown to the user for a failed membership create.
        /// </summary>
        public static string ErrorCodeToString(MembershipCreateStatus createStatus)
        {
            // Statuses without a case of their own fall to the generic message. These include
            // InvalidQuestion, InvalidAnswer, InvalidProviderUserKey and DuplicateProviderUserKey,
            // and also Success.
            switch (createStatus)
            {
                // The duplicate cases ask for a different value, because retrying with the same
                // one fails again.
                case MembershipCreateStatus.DuplicateUserName:
                    return "User name already exists. Please enter a different user name.";
                case MembershipCreateStatus.DuplicateEmail:
                    return "A user name for that e-mail address already exists. Please enter a different e-mail address.";
                case MembershipCreateStatus.InvalidPassword:
                    return "The password provided is invalid. Please enter a valid password value.";
                case MembershipCreateStatus.InvalidEmail:
                    return "The e-mail address provided is invalid. Please check the value and try again.";
                case MembershipCreateStatus.InvalidUserName:
                    return "The user name provided is invalid. Please check the value and try again.";
                // Provider errors and rejections still ask the user to check the entry, as the
                // other messages do.
                case MembershipCreateStatus.ProviderError:
                    return "The authentication provider returned an error. Please verify your entry and try again.";
                case MembershipCreateStatus.UserRejected:
                    return "The user creation request has been canceled. Please verify your entry and try again.";
                default:
                    return "An unknown error occurred. Please verify your entry and try again.";
            }
        }
    }
}

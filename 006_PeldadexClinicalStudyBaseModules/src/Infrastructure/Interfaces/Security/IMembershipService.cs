/*
 * Membership contract exposing minimum password length, user validation, user creation and
 * password change; CreateUser reports its outcome as a System.Web.Security MembershipCreateStatus,
 * while the others return bool.
 */
using System.Web.Security;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Security {

    public interface IMembershipService {

        int MinPasswordLength { get; }

        bool ValidateUser(string userName, string password);

        MembershipCreateStatus CreateUser(string userName, string password, string email);

        bool ChangePassword(string userName, string oldPassword, string newPassword);

    }

}

/*
 * Sign-in and sign-out contract; SignIn can ask for a persistent cookie.
 */
namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Security {
    public interface IFormsAuthenticationService {
        void SignIn(string userName, bool createPersistentCookie);

        void SignOut();
    }
}

using Peldadex.ClinicalStudy.Base.Data.DBModel;

namespace Peldadex.ClinicalStudy.Base.Modules.Models.User
{
    /// <summary>
    /// An AppUser with the login fields kept in the membership tables.
    /// </summary>
    public class AppUserModel : AppUser
    {
        public string UserName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
    }
}

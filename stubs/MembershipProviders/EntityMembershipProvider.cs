// Stand-in for SQL Server's membership provider (it needs SQL Server and its aspnet_* procedures):
// logins in the aspnet_Users and aspnet_Membership tables that the study app's own EF model maps,
// with only the members that the app and ASP.NET call. Passwords are stored hashed:
// Base64(SHA-256(salt + UTF-16 password)), PasswordFormat 1.
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web.Security;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Data.EF;

namespace MembershipProviders
{
    public class EntityMembershipProvider : MembershipProvider
    {
        Guid _applicationId;
        int _minRequiredPasswordLength;
        int _minRequiredNonAlphanumericCharacters;

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(name, config);
            // Unlike SqlMembershipProvider, which keys its users by applicationName, this provider
            // needs an applicationId entry in its configuration; without one the Guid constructor
            // throws and the provider does not start.
            _applicationId = new Guid(config["applicationId"]);
            _minRequiredPasswordLength = int.Parse(config["minRequiredPasswordLength"] ?? "6");
            _minRequiredNonAlphanumericCharacters = int.Parse(config["minRequiredNonalphanumericCharacters"] ?? "0");
        }

        public override int MinRequiredPasswordLength { get { return _minRequiredPasswordLength; } }
        public override int MinRequiredNonAlphanumericCharacters { get { return _minRequiredNonAlphanumericCharacters; } }
        /// <summary>
        /// This value is fixed whatever the configuration says, where SqlMembershipProvider reads
        /// requiresUniqueEmail, and CreateUser here never looks for a duplicate e-mail.
        /// </summary>
        public override bool RequiresUniqueEmail { get { return false; } }
        public override MembershipPasswordFormat PasswordFormat { get { return MembershipPasswordFormat.Hashed; } }

        internal static string Hash(string salt, string password)
        {
            byte[] bytes = Convert.FromBase64String(salt).Concat(Encoding.Unicode.GetBytes(password)).ToArray();
            using (var sha = SHA256.Create()) return Convert.ToBase64String(sha.ComputeHash(bytes));
        }

        static aspnetMembership Find(SqlUnitOfWork uow, string username)
        {
            string lowered = username.ToLowerInvariant();
            return uow.AspNetMembership.Where(m => m.aspnet_Users.LoweredUserName == lowered).FirstOrDefault();
        }

        public override bool ValidateUser(string username, string password)
        {
            using (var uow = new SqlUnitOfWork())
            {
                aspnetMembership membership = Find(uow, username);
                // This provider never counts failed attempts and never sets IsLockedOut.
                // SqlMembershipProvider instead locks a login after MaxInvalidPasswordAttempts
                // wrong passwords within PasswordAttemptWindow minutes.
                if (membership == null || !membership.IsApproved || membership.IsLockedOut
                    || membership.Password != Hash(membership.PasswordSalt, password))
                    return false;
                membership.LastLoginDate = DateTime.UtcNow;
                membership.aspnet_Users.LastActivityDate = DateTime.UtcNow;
                uow.Commit();
                return true;
            }
        }

        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion,
            string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status)
        {
            // passwordQuestion and passwordAnswer are ignored and never stored.
            if (password.Length < MinRequiredPasswordLength
                || password.Count(c => !char.IsLetterOrDigit(c)) < MinRequiredNonAlphanumericCharacters)
            {
                status = MembershipCreateStatus.InvalidPassword;
                return null;
            }
            using (var uow = new SqlUnitOfWork())
            {
                if (Find(uow, username) != null)
                {
                    status = MembershipCreateStatus.DuplicateUserName;
                    return null;
                }
                DateTime now = DateTime.UtcNow;
                var salt = new byte[16];
                using (var random = RandomNumberGenerator.Create()) random.GetBytes(salt);
                var user = new aspnetUsers
                {
                    ApplicationId = _applicationId, UserId = providerUserKey as Guid? ?? Guid.NewGuid(), UserName = username,
                    LoweredUserName = username.ToLowerInvariant(), LastActivityDate = now
                };
                var membership = new aspnetMembership
                {
                    ApplicationId = _applicationId, PasswordFormat = (int)MembershipPasswordFormat.Hashed,
                    PasswordSalt = Convert.ToBase64String(salt), Email = email, LoweredEmail = email == null ? null : email.ToLowerInvariant(),
                    IsApproved = isApproved, CreateDate = now, LastLoginDate = now, LastPasswordChangedDate = now,
                    LastLockoutDate = now, FailedPasswordAttemptWindowStart = now, FailedPasswordAnswerAttemptWindowStart = now
                };
                membership.Password = Hash(membership.PasswordSalt, password);
                membership.aspnet_Users = user;
                uow.AspNetUsers.AddObject(user);
                uow.Commit();
                status = MembershipCreateStatus.Success;
                return ToMembershipUser(membership);
            }
        }

        MembershipUser ToMembershipUser(aspnetMembership m)
        {
            return new MembershipUser(Name, m.aspnet_Users.UserName, m.UserId, m.Email, m.PasswordQuestion, m.Comment, m.IsApproved,
                m.IsLockedOut, m.CreateDate, m.LastLoginDate, m.aspnet_Users.LastActivityDate, m.LastPasswordChangedDate, m.LastLockoutDate);
        }

        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            using (var uow = new SqlUnitOfWork())
            {
                aspnetMembership membership = Find(uow, username);
                // userIsOnline is ignored, where SqlMembershipProvider would also update the
                // user's LastActivityDate.
                return membership == null ? null : ToMembershipUser(membership);
            }
        }

        public override bool ChangePassword(string username, string oldPassword, string newPassword)
        {
            using (var uow = new SqlUnitOfWork())
            {
                aspnetMembership membership = Find(uow, username);
                if (membership == null || membership.Password != Hash(membership.PasswordSalt, oldPassword)) return false;
                // The new password is not checked against MinRequiredPasswordLength or the
                // non-alphanumeric count, which SqlMembershipProvider enforces with an
                // ArgumentException.
                membership.Password = Hash(membership.PasswordSalt, newPassword);
                membership.LastPasswordChangedDate = DateTime.UtcNow;
                uow.Commit();
                return true;
            }
        }

        public override string ResetPassword(string username, string answer)
        {
            string password = Membership.GeneratePassword(Math.Max(MinRequiredPasswordLength, 8), MinRequiredNonAlphanumericCharacters);
            using (var uow = new SqlUnitOfWork())
            {
                aspnetMembership membership = Find(uow, username);
                membership.Password = Hash(membership.PasswordSalt, password);
                membership.LastPasswordChangedDate = DateTime.UtcNow;
                uow.Commit();
            }
            return password;
        }

        // Not called by the study app.
        public override string ApplicationName { get; set; }
        public override bool EnablePasswordReset { get { return true; } }
        public override bool EnablePasswordRetrieval { get { return false; } }
        public override int MaxInvalidPasswordAttempts { get { return 5; } }
        public override int PasswordAttemptWindow { get { return 10; } }
        public override string PasswordStrengthRegularExpression { get { return string.Empty; } }
        public override bool RequiresQuestionAndAnswer { get { return false; } }
        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer) { throw new NotSupportedException(); }
        public override bool DeleteUser(string username, bool deleteAllRelatedData) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override int GetNumberOfUsersOnline() { throw new NotSupportedException(); }
        public override string GetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline) { throw new NotSupportedException(); }
        public override string GetUserNameByEmail(string email) { throw new NotSupportedException(); }
        public override bool UnlockUser(string userName) { throw new NotSupportedException(); }
        public override void UpdateUser(MembershipUser user) { throw new NotSupportedException(); }
    }
}

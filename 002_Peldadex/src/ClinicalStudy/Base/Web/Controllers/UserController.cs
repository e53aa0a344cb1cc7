/*
 * Admin-only MVC controller that manages application users, pairing each one with an ASP.NET
 * membership account and role. Creation validates the form, registers the membership user, adds
 * the role and saves an app-user record, then writes the membership key back onto that record. The
 * user list can be narrowed to one site, and that choice persists in session across requests.
 * MembershipService must be set before any action runs; Initialize supplies a default.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Mvc;
using System.Web.Security;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Security;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Security;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Validation.UserMembership;
using Peldadex.ClinicalStudy.Base.Modules.Lookups;
using Peldadex.ClinicalStudy.Base.Modules.Models.User;

namespace Peldadex.ClinicalStudy.Base.Web.Controllers
{
    [Authorize(Roles = "Admin")]
    public class UserController : Controller
    {
        private readonly IUserService _service;

        /// <summary>
        /// The site filter of the list, kept in the user's own session between requests.
        /// </summary>
        private int? SiteFilter
        {
            // A missing session key casts to null, which means no filter.
            get { return (int?)Session["UserSiteFilter"]; }
            set { Session["UserSiteFilter"] = value; }
        }
        public UserController(IUserService service)
        {
            _service = service;
        }

        /// <summary>
        /// Settable so a different implementation can be supplied; Initialize fills it only when it
        /// is still null.
        /// </summary>
        public IMembershipService MembershipService { get; set; }

        public ActionResult Create()
        {
            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Create(AppUserModel user)
        {
            try
            {
                ValidateAppUserForm(user, false);
                if (ModelState.IsValid)
                {
                    // Attempt to register the user
                    MembershipCreateStatus createStatus = MembershipService.CreateUser(user.UserName, user.Password, user.Email);
                    // Looked up right after the create call and before its status is checked; it
                    // is used only on success, to copy the provider key.
                    MembershipUser newUserFromMembership = Membership.GetUser(user.UserName);

                    if (createStatus == MembershipCreateStatus.Success)
                    {
                        var roleListLookup = UtilLookup.RoleListLookup;
                        // The role is found by comparing each lookup item's Value with RoleId as
                        // text; if none matches, the user is saved without a role.
                        var role = roleListLookup.Where(r => r.Value == user.RoleId.ToString()).FirstOrDefault();
                        if (role != null)
                        {
                            Roles.AddUserToRole(user.UserName, role.Text);
                        }
                        var userName = HttpContext.User.Identity.Name;
                        user.UpdatedBy = userName;
                        user.CreatedBy = userName;
                        user.UpdatedOn = DateTime.UtcNow;
                        user.CreatedOn = DateTime.UtcNow;
                        // The service's returned model replaces the posted one. The membership
                        // user's ProviderUserKey, parsed as a Guid, is then set as UserId and
                        // saved with a second update.
                        user = _service.CreateAppUser(user);
                        if (newUserFromMembership != null)
                            if (newUserFromMembership.ProviderUserKey != null) user.UserId = new Guid(newUserFromMembership.ProviderUserKey.ToString());
                        _service.UpdateAppUser(user);
                        return RedirectToAction("Index");
                    }
                    else
                    {
                        // A non-success status is turned into a model-level error message, and the
                        // form is shown again.
                        ModelState.AddModelError("", AccountValidation.ErrorCodeToString(createStatus));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes a form error, including ones thrown by the service calls
                // after the membership account is made; steps already done are not undone here.
                ModelState.AddModelError("", ex.InnerException == null ? ex.Message : ex.InnerException.Message);
            }

            return View(user);
        }

        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            _service.DeleteAppUser(id);
            return RedirectToAction("Index");
        }

        public ActionResult Details(int id)
        {
            var userModel = _service.GetUser(id);
            return View(userModel);
        }

        public ActionResult Edit(int id)
        {
            var userModel = _service.GetUser(id);
            return View(userModel);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Edit(AppUserModel userModel)
        {
            try
            {
                ValidateAppUserForm(userModel, true);
                if (ModelState.IsValid)
                {
                    _service.UpdateAppUser(userModel);
                    return RedirectToAction("Index");
                }
            }
            catch (Exception ex)
            {
                // Unlike Create, Edit reports exceptions through ViewBag.Error rather than through
                // ModelState.
                ViewBag.Error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
            }
            return View(userModel);
        }

        public ActionResult Index(int? siteId)
        {
            // A positive id sets the session filter, a negative id clears it, and null or 0 keeps
            // whatever was stored. So Index(5) followed by Index() still lists site 5's users,
            // while Index(-1) lists all users.
            if (siteId.HasValue && siteId.Value > 0)
                SiteFilter = siteId;
            else if (siteId.HasValue && siteId.Value < 0)
                SiteFilter = null;

            var userModels = SiteFilter == null ? _service.GetAllUsers() : _service.GetSiteUsers(SiteFilter.Value);

            ViewBag.FilterOn = false;
            if (SiteFilter != null)
            {
                ViewBag.FilterOn = true;
            }
            return View(userModels);
        }

        protected override void Initialize(System.Web.Routing.RequestContext requestContext)
        {
            // Runs before each action, so Create and ValidateAppUserForm have a membership service
            // to call.
            if (MembershipService == null)
            {
                MembershipService = new AccountMembershipService();
            }
            base.Initialize(requestContext);
        }

        private void ValidateAppUserForm(AppUserModel user, bool isEdit)
        {
            if (string.IsNullOrWhiteSpace(user.UserName))
                ModelState.AddModelError("UserName", "Invalid user name");
            if (string.IsNullOrWhiteSpace(user.Email))
                ModelState.AddModelError("Email", "Invalid Email");
            if (string.IsNullOrWhiteSpace(user.FirstName))
                ModelState.AddModelError("FirstName", "Missing first name");
            if (string.IsNullOrWhiteSpace(user.LastName))
                ModelState.AddModelError("LastName", "Missing last name");
            // On create, a blank password or a mismatch with ConfirmPassword flags both fields.
            // Because this test already catches null, the length test below only sees a non-null
            // password.
            if (!isEdit
                && (string.IsNullOrWhiteSpace(user.Password) || user.Password != user.ConfirmPassword))
            {
                ModelState.AddModelError("Password", "Invalid Password");
                ModelState.AddModelError("ConfirmPassword", "Invalid Confirm Password");
            }
            else if (!isEdit && MembershipService.MinPasswordLength > user.Password.Length)
            {
                ModelState.AddModelError("Password", "Invalid Password Length");
            }
            else
            {
                // The email format check runs only in this else branch. On create it is skipped
                // whenever a password error was added, and on edit it always runs. The match
                // ignores case, and a null email returns without a further error because the blank
                // check above already flagged it.
                var emailRegex = new Regex(@"^([\w\!\#$\%\&\'\*\+\-\/\=\?\^\`{\|\}\~]+\.)*[\w\!\#$\%\&\'\*\+\-\/\=\?\^\`{\|\}\~]+@((((([a-zA-Z0-9]{1}[a-zA-Z0-9\-]{0,62}[a-zA-Z0-9]{1})|[a-zA-Z])\.)+[a-zA-Z]{2,6})|(\d{1,3}\.){3}\d{1,3}(\:\d{1,5})?)$", RegexOptions.IgnoreCase);
                if (user.Email == null) return;
                var matches = emailRegex.Matches(user.Email);

                if (matches.Count == 0)
                {
                    ModelState.AddModelError("Email", "Invalid Email format");
                }
            }
        }
    }
}

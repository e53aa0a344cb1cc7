/*
 * Shows the log-on form and, on a post, checks the name and password with the membership service.
 * On success it issues the forms-authentication sign-in and redirects the user. Log-off signs the
 * user out and returns to Home. Both services can be set from outside. Initialize creates only
 * those that are still null, and it runs before any action does.
 */
using System.Web.Mvc;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Security;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Security;

namespace Peldadex.ClinicalStudy.Base.Web.Controllers
{
    /// <summary>
    /// The log-on page that forms authentication sends anonymous users to, and log-off.
    /// </summary>
    public class AccountController : Controller
    {
        public IFormsAuthenticationService FormsService { get; set; }
        public IMembershipService MembershipService { get; set; }

        protected override void Initialize(System.Web.Routing.RequestContext requestContext)
        {
            if (FormsService == null)
            {
                FormsService = new FormsAuthenticationService();
            }
            if (MembershipService == null)
            {
                MembershipService = new AccountMembershipService();
            }
            base.Initialize(requestContext);
        }

        public ActionResult LogOn()
        {
            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult LogOn(string userName, string password, string returnUrl)
        {
            // An empty name or password fails without calling the membership service. Every
            // failure gets the same message.
            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password) && MembershipService.ValidateUser(userName, password))
            {
                FormsService.SignIn(userName, false);
                // Only a local return URL is followed. A null or empty URL, or one that points to
                // another host, goes to Home instead.
                if (Url.IsLocalUrl(returnUrl))
                {
                    return Redirect(returnUrl);
                }
                return RedirectToAction("Index", "Home");
            }
            // The empty key makes this a model-level error rather than one tied to a field.
            ModelState.AddModelError("", "The user name or password provided is incorrect.");
            return View();
        }

        public ActionResult LogOff()
        {
            FormsService.SignOut();
            return RedirectToAction("Index", "Home");
        }
    }
}

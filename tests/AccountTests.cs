/*
 * Walks one session through the log-on cycle: a protected admin page sends an anonymous visitor to
 * the log-on form with a ReturnUrl, a wrong password keeps the visitor there with the error text,
 * and the admin's password reaches the home page with its menu links. Logging off shows the Log on
 * link again and brings the redirect back.
 */
using Peldadex.Tests.Support;
using Xunit;

namespace Peldadex.Tests
{
    /// <summary>Log on and off the study app.</summary>
    public class AccountTests
    {
        [Fact]
        public void AnonymousUserLogsOnToTheHomePageAndOff()
        {
            var app = new StudyApp();
            app.Get(StudyApp.Root + "/Admin/Index");
            Assert.Contains("/Account/LogOn?ReturnUrl=", app.Url);

            string wrong = app.LogOn("admin", "not-the-password");
            Assert.Contains("The user name or password provided is incorrect.", wrong);
            Assert.Contains("/Account/LogOn", app.Url);

            string home = app.LogOn("admin", "Admin#2026");
            Assert.Contains("<h2>Welcome to CLIRES-3</h2>", home);
            Assert.Contains(">Log off</a>", home);
            Assert.Contains(">New subject</a>", home);

            Assert.Contains(">Log on</a>", app.Get(StudyApp.Root + "/Account/LogOff"));
            app.Get(StudyApp.Root + "/Admin/Index");
            Assert.Contains("/Account/LogOn", app.Url);
        }
    }
}

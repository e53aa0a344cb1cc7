using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Peldadex.Tests.Support
{
    /// <summary>A user's session with the study app running on this machine.</summary>
    public class StudyApp : WebSession
    {
        public static readonly string Root = "http://127.0.0.1:" + Port("STUDY_PORT");

        public static StudyApp LogOnAsAdmin()
        {
            var app = new StudyApp();
            app.LogOn("admin", "Admin#2026");
            return app;
        }

        public string LogOn(string userName, string password)
        {
            string page = Get(Root + "/Account/LogOn");
            return Post(Root + "/Account/LogOn", new Dictionary<string, string>
            {
                { "__RequestVerificationToken", Token(page) }, { "userName", userName }, { "password", password }
            });
        }

        public static string Token(string html)
        {
            return Regex.Match(html, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]*)\"").Groups[1].Value;
        }

        /// <summary>Posts a page's form back with the given fields, as its submit button does.</summary>
        public string Submit(string page, string path, IDictionary<string, string> changes)
        {
            var fields = Fields(page);
            foreach (var change in changes) fields[change.Key] = change.Value;
            return Post(Root + path, fields);
        }
    }
}

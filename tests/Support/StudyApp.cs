using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using MySqlConnector;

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

        /// <summary>
        /// Enrols a subject with two alternative ids and a first visit on the given date (the page
        /// posts a blank leading altId row); returns the summary page, or the form shown again.
        /// </summary>
        public string Enrol(string lastName, string dateOfBirth, string firstVisitDate)
        {
            string form = Get(Root + "/Subject/NewSubject");
            var body = new List<KeyValuePair<string, string>>();
            Action<string, string> add = (name, value) => body.Add(new KeyValuePair<string, string>(name, value));
            add("__RequestVerificationToken", Token(form));
            add("FirstName", "Ann"); add("LastName", lastName); add("DateOfBirth", dateOfBirth); add("Gender", "F");
            add("Nickname", "A"); add("FamilyId", "F7"); add("Notes", "n");
            add("firstvisitDate", firstVisitDate); add("firstvisitStartTime", "09:00"); add("firstvisitEndTime", "10:00");
            add("altId", "");
            add("altId", "X-1"); add("altIdDescription", "chart"); add("altIdComment", "c1");
            add("altId", "X-2"); add("altIdDescription", "lab"); add("altIdComment", "c2");
            return Post(Root + "/Subject/NewSubject", body);
        }

        /// <summary>
        /// Enrols a subject (as Enrol) and finds its Baseline appointment in the site's appointments
        /// of the range; returns that list page.
        /// </summary>
        public string EnrolAndListFirstAppointment(string lastName, string firstVisitDate, string from, string to, out string sid, out string apid)
        {
            Enrol(lastName, "1980-05-06", firstVisitDate);
            sid = Regex.Match(Url, "sid=(\\d+)").Groups[1].Value;
            string list = Submit(Get(Root + "/Study"), "/Study/MyAppointments", new Dictionary<string, string>
            {
                { "from", from }, { "to", to }, { "showForAll", "true" }
            });
            apid = Regex.Match(list, "/Study/Visit\\?sid=" + sid + "&amp;apid=(\\d+)\">Ann " + lastName + "</a></td>\\s*<td>Baseline").Groups[1].Value;
            return list;
        }

        /// <summary>The user form's fields for a new AppUser of the main site, password secret1.</summary>
        public static Dictionary<string, string> NewUser(string login)
        {
            return new Dictionary<string, string>
            {
                { "UserName", login }, { "Password", "secret1" }, { "ConfirmPassword", "secret1" }, { "Email", login + "@example.org" },
                { "FirstName", "Ann" }, { "LastName", "Lee" }, { "RoleId", "1" }, { "SiteId", "1" }, { "Status", "1" }
            };
        }

        /// <summary>Creates a user of the role and site on the user form.</summary>
        public string CreateUser(string login, string roleId, string siteId)
        {
            var user = NewUser(login);
            user["RoleId"] = roleId;
            user["SiteId"] = siteId;
            return Submit(Get(Root + "/User/Create"), "/User/Create", user);
        }

        /// <summary>Runs SQL on the study database with @p bound to the value; returns the first value.</summary>
        public static object Sql(string sql, string p)
        {
            using (var conn = new MySqlConnection("Server=127.0.0.1;Port=" + Port("DB_PORT") + ";Database=clinicalstudy;User ID=peldadex;Password=peldadex"))
            {
                conn.Open();
                var cmd = new MySqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@p", p);
                return cmd.ExecuteScalar();
            }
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

/*
 * Drives the study app's admin screens over HTTP, with each test logging on through
 * StudyApp.LogOnAsAdmin and checking the HTML that comes back. Records get names with a random
 * suffix from Unique, so tests and repeated runs do not meet each other's rows, and row ids are
 * read out of the list's Edit links by regex. Forms are posted by Submit from a page fetched
 * earlier, while deletes are bare posts that carry the anti-forgery token taken from the list page
 * just returned.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Peldadex.Tests.Support;
using Xunit;

namespace Peldadex.Tests
{
    /// <summary>Admin pages, sites and users, run as the seeded admin.</summary>
    public class AdminTests
    {
        static string Unique(string prefix)
        {
            // The first six hex digits of a fresh GUID in "N" form (no hyphens), so Unique("S")
            // gives "S" followed by six characters such as 3f9a1c.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 6);
        }

        [Fact]
        public void AdminPagesOpen()
        {
            var app = StudyApp.LogOnAsAdmin();
            Assert.Contains("<h2>Admin</h2>", app.Get(StudyApp.Root + "/Admin"));
            Assert.Contains("<h2>Site settings</h2>", app.Get(StudyApp.Root + "/Admin/SiteSettings"));
            Assert.Contains("<h2>Study steps</h2>", app.Get(StudyApp.Root + "/Admin/StudySteps"));
        }

        [Fact]
        public void SiteIsCreatedEditedAndDeleted()
        {
            var app = StudyApp.LogOnAsAdmin();
            string code = Unique("S");
            string list = app.Submit(app.Get(StudyApp.Root + "/Site/Create"), "/Site/Create", new Dictionary<string, string>
            {
                { "Name", "North " + code }, { "Code", code }, { "Description", "d" }, { "Status", "1" },
                { "TimeZoneId", "Europe/Berlin" }, { "TimeZoneOffset", "1" }, { "SortOrder", "5" }
            });
            // Status "1" shows as Active in the list, and the cells come in the order name, code,
            // description, status.
            Assert.Contains("<td>North " + code + "</td><td>" + code + "</td><td>d</td><td>Active</td>", list);
            // The lazy .*? with Singleline takes the first /Site/Edit/ link after the new code's
            // cell, across line breaks, so the id is this row's as long as its Edit link follows
            // its Code cell.
            string id = Regex.Match(list, code + "</td>.*?/Site/Edit/(\\d+)", RegexOptions.Singleline).Groups[1].Value;

            string edit = app.Get(StudyApp.Root + "/Site/Edit/" + id);
            // Only Name and Status are posted, and the list then shows the code and description
            // unchanged, with Status "3" shown as Archived.
            list = app.Submit(edit, "/Site/Edit/" + id, new Dictionary<string, string> { { "Name", "South " + code }, { "Status", "3" } });
            Assert.Contains("<td>South " + code + "</td><td>" + code + "</td><td>d</td><td>Archived</td>", list);

            // Delete is a plain POST, so the token comes from the list page that the edit just
            // returned.
            list = app.Post(StudyApp.Root + "/Site/Delete/" + id, new Dictionary<string, string> { { "__RequestVerificationToken", StudyApp.Token(list) } });
            Assert.DoesNotContain(code, list);

            // Saving the edit of a site deleted meanwhile shows why, with the input kept.
            string failed = app.Submit(edit, "/Site/Edit/" + id, new Dictionary<string, string> { { "Name", "West " + code } });
            Assert.Contains("The site could not be saved: ", failed);
            // WebSession.Fields reads the field values back out of the returned form, which shows
            // that the rejected name was written back into it.
            Assert.Equal("West " + code, WebSession.Fields(failed)["Name"]);
        }

        [Fact]
        public void UserIsCreatedListedUnderItsSiteEditedDeletedAndCanLogOn()
        {
            var app = StudyApp.LogOnAsAdmin();
            string login = Unique("u");
            app.CreateUser(login, "0", "1");

            // Creating a user leaves the admin signed in as the admin.
            Assert.Contains("<h2>Admin</h2>", app.Get(StudyApp.Root + "/Admin"));

            string list = app.Get(StudyApp.Root + "/User?siteId=1");
            // Matches with \s* is used because whitespace can lie between the e-mail cell and the
            // site cell.
            Assert.Matches("<td>" + login + "</td><td>Ann</td><td>Lee</td><td>" + login + "@example.org</td>\\s*<td>Main site</td>", list);
            // Asking for siteId=1 leaves a "(filtered;" note on the list, and siteId=-1 further
            // down removes it for this session.
            Assert.Contains("(filtered;", list);
            // The filter is this session's own: another admin's list is not filtered.
            Assert.DoesNotContain("(filtered;", StudyApp.LogOnAsAdmin().Get(StudyApp.Root + "/User"));
            Assert.DoesNotContain("(filtered;", app.Get(StudyApp.Root + "/User?siteId=-1"));
            // The id is taken the same way as for sites, from the first Edit link after the
            // login's cell.
            string id = Regex.Match(list, login + "</td>.*?/User/Edit/(\\d+)", RegexOptions.Singleline).Groups[1].Value;

            var guestSession = new StudyApp();
            // A new StudyApp is a second session, so the admin's session stays signed in, and the
            // new login works with the password it was created with.
            Assert.Contains("Welcome to CLIRES-3", guestSession.LogOn(login, "secret1"));
            // Only an admin manages users: the guest is sent to the log-on page.
            Assert.Contains("<h2>Log on</h2>", guestSession.Get(StudyApp.Root + "/User/Create"));
            // Whitespace in the details page is collapsed to single spaces first, so the pattern
            // can use plain spaces and .* can cross the rows between E-mail, Role and Site without
            // Singleline.
            Assert.Matches("<td>Login</td><td>" + login + "</td></tr>\\s*<tr><td>E-mail</td><td>" + login + "@example.org</td>.*<td>Role</td><td>Guest</td>.*<td>Site</td><td>Main site</td>",
                Regex.Replace(app.Get(StudyApp.Root + "/User/Details/" + id), "\\s+", " "));

            string edit = app.Get(StudyApp.Root + "/User/Edit/" + id);
            // The edit form comes back filled in, with Email holding the stored address.
            Assert.Equal(login + "@example.org", WebSession.Fields(edit)["Email"]);
            list = app.Submit(edit, "/User/Edit/" + id, new Dictionary<string, string>
            {
                { "LastName", "Leeds" }, { "RoleId", "1" }, { "SiteId", "1" }, { "Status", "1" }
            });
            // The list shows the new last name next to the first name that was not posted.
            Assert.Contains("<td>Ann</td><td>Leeds</td>", list);

            list = app.Post(StudyApp.Root + "/User/Delete/" + id, new Dictionary<string, string> { { "__RequestVerificationToken", StudyApp.Token(list) } });
            Assert.DoesNotContain("<td>" + login + "</td>", list);
            // A fresh session can no longer log on with the deleted user's password, so the login
            // went with the row.
            Assert.Contains("The user name or password provided is incorrect.", new StudyApp().LogOn(login, "secret1"));
            // Deleting it again (a second click) leaves the list as it is.
            Assert.Contains("<h2>Users</h2>", app.Post(StudyApp.Root + "/User/Delete/" + id, new Dictionary<string, string> { { "__RequestVerificationToken", StudyApp.Token(list) } }));
        }

        [Fact]
        public void UserFormIsShownAgainWithItsMessage()
        {
            var app = StudyApp.LogOnAsAdmin();
            string form = app.Get(StudyApp.Root + "/User/Create");

            // Each case starts from NewUser's values and breaks a single field, and all three post
            // to the same form, fetched once.
            var noFirstName = StudyApp.NewUser(Unique("u"));
            noFirstName["FirstName"] = "";
            Assert.Contains("Missing first name", app.Submit(form, "/User/Create", noFirstName));

            var otherConfirmation = StudyApp.NewUser(Unique("u"));
            otherConfirmation["ConfirmPassword"] = "secret2";
            string again = app.Submit(form, "/User/Create", otherConfirmation);
            Assert.Contains("Invalid Confirm Password", again);
            // The rejected post stays on the create page instead of going on to the list.
            Assert.Contains("/User/Create", app.Url);

            var noSite = StudyApp.NewUser(Unique("u"));
            noSite["SiteId"] = "-1";
            // Site -1 matches no site, so the failure comes from the database's foreign-key check,
            // and its message is shown on the form.
            Assert.Contains("Cannot add or update a child row", app.Submit(form, "/User/Create", noSite));
        }
    }
}

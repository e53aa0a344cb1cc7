/*
 * Tests, as admin, the Study appointment list, the visit page, drug lookups, medications and
 * substances. EnrolAndList enrols a subject under this instance's Guid-based last name and keeps
 * the subject id, appointment id and token that the other helpers use. Json turns an anonymous
 * object's properties into form fields, adds the token and posts them to a Study action. Visit
 * reads the visit page with whitespace collapsed. Some tests call MedicationService directly and
 * then check the result through the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services;
using Peldadex.Tests.Support;
using Xunit;

namespace Peldadex.Tests
{
    /// <summary>Appointments, the visit page, medications and substances.</summary>
    public class StudyTests
    {
        readonly StudyApp _app = StudyApp.LogOnAsAdmin();
        /// <summary>
        /// A new last name for each test instance means searches of shared pages match only this
        /// subject's rows.
        /// </summary>
        readonly string _last = "Vis" + Guid.NewGuid().ToString("N").Substring(0, 6);
        string _sid, _apid, _token;

        /// <summary>Enrols a subject and finds its first appointment in the site's list.</summary>
        string EnrolAndList()
        {
            string list = _app.EnrolAndListFirstAppointment(_last, "2027-04-05", "2027-04-01", "2027-06-30", out _sid, out _apid);
            _token = StudyApp.Token(list);
            return list;
        }

        string Json(string action, object fields)
        {
            // Reflection turns each property name into a field name, and Convert.ToString turns
            // each value into text, so true is sent as "True".
            var body = fields.GetType().GetProperties().ToDictionary(p => p.Name, p => Convert.ToString(p.GetValue(fields, null)));
            body["__RequestVerificationToken"] = _token;
            return _app.Post(StudyApp.Root + "/Study/" + action, body);
        }

        string Visit()
        {
            return Regex.Replace(_app.Get(StudyApp.Root + "/Study/Visit?sid=" + _sid + "&apid=" + _apid), "\\s+", " ");
        }

        [Fact]
        public void AppointmentsOfARangeListTheFirstAndFollowUpVisits()
        {
            Assert.Contains("<h2>My appointments</h2>", _app.Get(StudyApp.Root + "/Study"));
            string list = Regex.Replace(EnrolAndList(), "\\s+", " ");
            Assert.NotEmpty(_apid);
            // Week 4 falls 28 days after Baseline, counted from the enrolment day.
            Assert.Contains(">Ann " + _last + "</a></td> <td>Baseline</td><td>04/05/2027 ", list);
            Assert.Contains(">Ann " + _last + "</a></td> <td>Week 4</td><td>05/03/2027 ", list);

            // Another user of the site, asking for their own appointments only, gets none of the admin's.
            string login = "own" + Guid.NewGuid().ToString("N").Substring(0, 6);
            _app.CreateUser(login, "1", "1");
            var own = new StudyApp();
            own.LogOn(login, "secret1");
            // With showForAll set to false, the list holds only the logged-on user's own
            // appointments.
            string mine = own.Submit(own.Get(StudyApp.Root + "/Study"), "/Study/MyAppointments", new Dictionary<string, string>
            {
                { "from", "2027-04-01" }, { "to", "2027-06-30" }, { "showForAll", "false" }
            });
            Assert.Contains("<h2>Appointments</h2>", mine);
            Assert.DoesNotContain(_last, mine);

            // The range is of the site's days: 02:00 UTC on 6 April is 22:00 on 5 April in New York.
            _app.Post(StudyApp.Root + "/Scheduler/CreateAppointment", new Dictionary<string, string>
            {
                { "__RequestVerificationToken", _token }, { "title", "Late" }, { "start", "Tue, 06 Apr 2027 02:00:00 UTC" }, { "end", "Tue, 06 Apr 2027 03:00:00 UTC" },
                { "allDay", "false" }, { "description", "d" }, { "subject", _sid }, { "appUser", "1" }, { "visit", "2" }
            });
            // Lists all users' appointments from the given start day up to a fixed end day.
            Func<string, string> from = day => Regex.Replace(_app.Submit(_app.Get(StudyApp.Root + "/Study"), "/Study/MyAppointments", new Dictionary<string, string>
            {
                { "from", day }, { "to", "2027-06-30" }, { "showForAll", "true" }
            }), "\\s+", " ");
            // The late appointment shows at 22:00 local time on the day before its UTC date. It is
            // listed when the range starts on that day and left out when the range starts on the
            // next one.
            string late = ">Ann " + _last + "</a></td> <td>Week 4</td><td>04/05/2027 22:00";
            Assert.Contains(late, from("2027-04-05"));
            Assert.DoesNotContain(late, from("2027-04-06"));
        }

        [Fact]
        public void VisitPageShowsTheFirstAppointment()
        {
            EnrolAndList();
            string visit = Visit();
            Assert.Contains("<h2>Baseline: Ann " + _last + "</h2>", visit);
            Assert.Contains("This is the first visit.", visit);
            Assert.Contains("Subject " + _sid + " (MS-" + _sid + ")", visit);
        }

        [Fact]
        public void DrugLookupsListCategoriesClassesAndNames()
        {
            EnrolAndList();
            // The lookups form a chain: a category gives its classes, and a class gives its drug
            // names.
            Assert.Contains("\"DrugCategoryId\":1,\"Name\":\"Psychotropic\"", Json("GetPrescriptionDrugCategory", new { }));
            Assert.Contains("\"DrugClassId\":2,\"DrugCategoryId\":1,\"Name\":\"Antidepressants\"", Json("GetPrescriptionDrugClass", new { categoryId = 1 }));
            Assert.Contains("\"DrugId\":1,\"DrugClassId\":2,\"DrugTypeId\":1,\"Name\":\"Sertraline\"", Json("GetPrescriptionDrugNames", new { classId = 2 }));
            Assert.Contains("\"Name\":\"Ibuprofen\"", Json("FindDrugName", new { name = "Ibu" }));
            // Pages are counted in pages: the second page of two drugs a page is past the class's two.
            int total = 0;
            // total is passed by ref and is filled in even when the requested page is empty.
            Assert.Empty(new MedicationService().GetDrugsByClass(2, ref total, 1, 2));
            Assert.Equal(2, total);
        }

        [Fact]
        public void HistoryAndPrescriptionDrugsAreAddedStoppedChangedAndDeleted()
        {
            EnrolAndList();
            string history = Json("AddMedicationHistory", new
            {
                subjectId = _sid, appointmentId = _apid, categoryId = 1, classId = 2, drugNameId = 1, dose = "50", doseUnit = "mg",
                startDate = "2020-01-01", endDate = "2020-06-01", isBeforeStudy = true, multipleTrialId = 10, durationUsedWeeks = 20,
                reasonStoppedId = 30, responseTypeId = 40, treatmentInducedId = 50, comments = "hist"
            });
            Assert.Contains("\"IsBeforeStudy\":true,\"Dosage\":\"50\"", history);

            string prescription = Json("AddPrescriptionDrug", new
            {
                subjectId = _sid, appointmentId = _apid, classId = 2, drugNameId = 2, dose = 20, doseUnit = "mg",
                startDate = "2027-04-05", endDate = "", isBeforeStudy = false, comments = "rx", frequencyId = 18
            });
            // Matching the subject id and DrugId 2 picks out this prescription's row.
            string id = Regex.Match(prescription, "\"SubjectDrugId\":(\\d+),\"SubjectId\":" + _sid + ",\"DrugId\":2,").Groups[1].Value;
            Assert.NotEmpty(id);
            // The visit shows both the history drug and the current one, each once.
            string visit = Visit();
            Assert.Contains("<td>Sertraline</td><td>50 mg</td>", visit);
            Assert.Contains("<td>" + id + "</td><td>Fluoxetine</td><td>20 mg</td>", visit);
            Assert.Single(Regex.Matches(visit, "<td>Fluoxetine</td>").Cast<Match>());

            Json("ChangePrescriptionDrugDose", new { subjectDrugId = id, dose = 40, changeDate = "2027-05-02" });
            // After the dose change, the row keeps its original start date and shows the new dose.
            Assert.Contains("<td>" + id + "</td><td>Fluoxetine</td><td>40 mg</td> <td>04/05/2027 00:00:00</td><td></td><td>False</td><td>True</td><td>True</td>", Visit());
            Assert.Matches("\"SubjectDrugId\":" + id + ",.*?\"IsStopped\":true", Json("StopPrescriptionDrug", new { subjectDrugId = id, stopDate = "2027-05-01" }));
            // Stopping fills in the stop date in the next cell.
            Assert.Contains("<td>" + id + "</td><td>Fluoxetine</td><td>40 mg</td> <td>04/05/2027 00:00:00</td><td>05/01/2027 00:00:00</td>", Visit());

            Json("DeleteSubjectsPrescriptionDrug", new { subjectDrugId = id });
            Assert.DoesNotContain("<td>Fluoxetine</td>", Visit());
        }

        [Fact]
        public void NonPsychotropicDrugIsAddedToTheListOnlyOnce()
        {
            EnrolAndList();
            string name = "Zinc" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Adds the same new name twice, with doses 1 and 2. Here drugNameId carries a name,
            // not an id.
            for (int dose = 1; dose <= 2; dose++)
                Json("AddSubjectNonSychotropicDrug", new
                {
                    subjectId = _sid, appointmentId = _apid, classId = 1, drugNameId = name, dose, doseUnit = "mg",
                    startDate = "2027-04-05", endDate = "", isBeforeStudy = false, comments = "otc", frequencyId = 18
                });
            string found = Json("FindDrugName", new { name });
            // The name is entered as a drug only once, although the visit page shows both doses.
            Assert.Single(Regex.Matches(found, "\"DrugId\":").Cast<Match>());
            string drugId = Regex.Match(found, "\"DrugId\":(\\d+)").Groups[1].Value;
            string visit = Visit();
            Assert.Contains("<td>" + name + "</td><td>1 mg</td>", visit);
            Assert.Contains("<td>" + name + "</td><td>2 mg</td>", visit);
            Assert.NotEqual("0", drugId);
        }

        [Fact]
        public void SubstanceIsAddedAndDeleted()
        {
            EnrolAndList();
            string added = Json("AddSubstance", new
            {
                subjectId = _sid, appointmentId = _apid, kind = "Alcohol", name = "Beer", dose = 2, unit = "cans", comment = "weekly", frequencyId = 19
            });
            string id = Regex.Match(added, "\"RecreationalDrugOrSubstanceId\":(\\d+),\"Name\":\"Beer\"").Groups[1].Value;
            Assert.Contains("<td>Alcohol</td><td>Beer</td><td>2 cans</td><td>weekly</td>", Visit());
            var medication = new MedicationService();
            // Single holds because the new subject has only this one substance.
            var substance = medication.GetSubstances(int.Parse(_sid)).Single();
            // Dose is a string; the edit goes through the service, and the page shows the new
            // value.
            substance.Dose = "3";
            medication.EditSubstance(substance);
            Assert.Contains("<td>Alcohol</td><td>Beer</td><td>3 cans</td><td>weekly</td>", Visit());
            Json("DeleteSubjectsSubstance", new { substanceId = id });
            Assert.DoesNotContain("<td>Beer</td>", Visit());
        }
    }
}

/*
 * Exercises SqlUnitOfWork against the study database: plain set changes on sites, reads through
 * seeded navigations, and the subject stored procedures exposed on its Context. Each step that
 * must see committed data opens a fresh unit of work, so values come from the database rather than
 * from entities an earlier context already tracks. Random codes and names keep rows from separate
 * runs apart.
 */
using System;
using System.Linq;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Data.EF;
using Xunit;

namespace Peldadex.Tests
{
    /// <summary>The data layer as the services use it: SqlUnitOfWork on the study database.</summary>
    public class UnitOfWorkTests
    {
        [Fact]
        public void SiteIsAddedQueriedUpdatedAndDeleted()
        {
            string code = Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var uow = new SqlUnitOfWork())
            {
                uow.Sites.AddObject(new Site { Name = "Lab " + code, Code = code, TimeZoneId = "UTC", CreatedOn = DateTime.UtcNow, Status = 1 });
                // Commit writes the new site so the next unit can query it by code.
                uow.Commit();
            }
            using (var uow = new SqlUnitOfWork())
            {
                Site site = uow.Sites.Single(s => s.Code == code);
                Assert.Equal("Lab " + code, site.Name);
                site.Name = "Renamed " + code;
                uow.Commit();
            }
            using (var uow = new SqlUnitOfWork())
            {
                Site site = uow.Sites.Single(s => s.Code == code);
                Assert.Equal("Renamed " + code, site.Name);
                uow.Sites.DeleteObject(site);
                uow.Commit();
                // Counting after the commit checks that the delete reached the database.
                Assert.Equal(0, uow.Sites.Count(s => s.Code == code));
            }
        }

        [Fact]
        public void SeedDataIsReadThroughNavigationsWhileAQueryIsOpen()
        {
            using (var uow = new SqlUnitOfWork())
            {
                // Finding the admin crosses the membership and user navigations inside the query
                // itself.
                AppUser admin = uow.AppUsers.Where(au => au.aspnet_Membership.aspnet_Users.UserName == "admin").Single();
                Assert.Equal("America/New_York", admin.Site.TimeZoneId);
                Assert.Equal("Admin", admin.aspnet_Membership.aspnet_Users.aspnet_UsersInRoles.Single().aspnet_Roles.RoleName);

                // Lazy loads inside an open enumeration, as MatrixService does.
                var names = new System.Collections.Generic.List<string>();
                foreach (Visit visit in uow.Visits.Where(v => v.ArmId == 1).OrderBy(v => v.SortOrder))
                    names.Add(visit.VisitType.Name + "/" + visit.VisitSteps.Count);
                // Only the first three visits of arm 1 in sort order are checked, each expected to
                // have one step.
                Assert.Equal(new[] { "Baseline/1", "Follow-up/1", "Follow-up/1" }, names.Take(3));

                VisitStep step = uow.VisitSteps.Include("VisitStepVisitSequences").Single(s => s.VisitStepId == 1);
                // The sequences are sorted before comparing because their load order is not relied
                // on; the seeded step has sequences 28 and 56 days from base.
                Assert.Equal(new[] { 28, 56 }, step.VisitStepVisitSequences.OrderBy(q => q.DaysFromBase).Select(q => q.DaysFromBase));
                Assert.True(uow.Codes.Any(c => c.CodeId == 18 && c.CodeType.CodeTypeId == 4));
            }
        }

        [Fact]
        public void SubjectProceduresInsertFindUpdateAndListThroughTheUnitOfWork()
        {
            string last = "Proc" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var uow = new SqlUnitOfWork())
            {
                // The insert returns the new id as one nullable decimal row; its null argument
                // sits in the slot that the update below fills with MS- and the id.
                decimal? id = uow.Context.uspSubjectInsert(1, "Nick", "F1", "notes", null, "F", 1990, 1, 0, "Ada", last, "1990-02-03").Single();
                Assert.True(id > 0);
                int subjectId = (int)id.Value;

                Subject subject = uow.Context.uspGetSubjectById(subjectId).Single();
                Assert.Equal(last, subject.LastName);
                // DateOfBirth comes back as the same string that was passed in.
                Assert.Equal("1990-02-03", subject.DateOfBirth);

                Assert.Equal(1, uow.Context.uspSubjectUpdate(subjectId, 1, "Nick", "F1", "notes", "MS-" + subjectId, "F", 1990, 1, 0, "Ada", last, "1990-02-03").Single());
                // The procedures share the unit of work's context: its sets see the same subject.
                Assert.Same(subject, uow.Subjects.Single(s => s.SubjectId == subjectId));
            }
            using (var uow = new SqlUnitOfWork())
            {
                Subject found = uow.Context.uspSubjectFindByFirstLastName(1, "Ada", last).Single();
                // A fresh context reads back the NIMHID that the update set.
                Assert.Equal("MS-" + found.SubjectId, found.NIMHID);
                Assert.Contains(uow.Context.uspGetSubjectBySiteId(1), s => s.SubjectId == found.SubjectId);
                // The same last name under a different first name finds nothing.
                Assert.Empty(uow.Context.uspSubjectFindByFirstLastName(1, "Bea", last));
            }
        }
    }
}

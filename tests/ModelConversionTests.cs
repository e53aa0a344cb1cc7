/*
 * Unit tests, on in-memory objects with no database, for the conversions between entities and
 * models. ToAppUserModel and ToAppUser convert in each direction. Util.CopyFromModel writes a
 * model's values onto an existing entity passed by ref. The checks cover copied values, a nested
 * Site that becomes a new SiteModel, null model values that leave entity values unchanged, entity
 * references that are kept, and enum properties that are copied.
 */
using System;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Modules.Common;
using Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions;
using Peldadex.ClinicalStudy.Base.Modules.Models.StudySite;
using Peldadex.ClinicalStudy.Base.Modules.Models.User;
using Xunit;

namespace Peldadex.Tests
{
    /// <summary>The model conversions of 006 that every service call goes through.</summary>
    public class ModelConversionTests
    {
        [Fact]
        public void AppUserToModelCopiesValuesSiteAndLogin()
        {
            var user = new AppUser { AppUserId = 4, FirstName = "Ann", LastName = "Lee", SiteId = 2, Status = 1 };
            user.Site = new Site { SiteId = 2, Name = "North", Code = "N1" };
            user.aspnet_Membership = new aspnetMembership { Email = "ann@example.org", aspnet_Users = new aspnetUsers { UserName = "ann" } };

            // Email and UserName come from the membership object and the user inside it, not from
            // the AppUser itself.
            AppUserModel model = user.ToAppUserModel();

            Assert.Equal(4, model.AppUserId);
            Assert.Equal("Lee", model.LastName);
            Assert.IsType<SiteModel>(model.Site);
            // The Site is converted into a new SiteModel instead of being shared with the entity.
            Assert.NotSame(user.Site, model.Site);
            Assert.Equal("N1", model.Site.Code);
            Assert.Equal("ann@example.org", model.Email);
            Assert.Equal("ann", model.UserName);
        }

        [Fact]
        public void ModelToEntityCopiesValuesAndSkipsNulls()
        {
            var model = new AppUserModel { AppUserId = 9, FirstName = "Bo", SiteId = 3, UserName = "bo", Email = null };
            AppUser user = model.ToAppUser();
            Assert.Equal(9, user.AppUserId);
            Assert.Equal("Bo", user.FirstName);
            Assert.Equal(3, user.SiteId);
            // LastName is never set on the model, so it stays null on the new entity.
            Assert.Null(user.LastName);
        }

        [Fact]
        public void CopyFromModelWritesValuesOntoTheStoredEntityButNotItsReferences()
        {
            var stored = new Site { SiteId = 5, Name = "Old", Code = "O", CreatedOn = new DateTime(2020, 1, 2) };
            var posted = new SiteModel { SiteId = 5, Name = "New", Code = null, CreatedOn = new DateTime(2021, 3, 4) };
            var storedUser = new AppUser { AppUserId = 1, Site = stored };
            var postedUser = new AppUserModel { AppUserId = 1, SiteId = 5, FirstName = "Cy", Site = new SiteModel { SiteId = 5 } };

            // stored is passed by ref, so the entity it refers to is updated in place.
            Util.CopyFromModel(posted, ref stored);
            Util.CopyFromModel(postedUser, ref storedUser);

            Assert.Equal("New", stored.Name);
            // The posted Code is null, so the stored "O" is kept.
            Assert.Equal("O", stored.Code);
            Assert.Equal(new DateTime(2021, 3, 4), stored.CreatedOn);
            Assert.Equal("Cy", storedUser.FirstName);
            // The posted user carries a new SiteModel, but the stored user's Site is still the
            // original object.
            Assert.Same(stored, storedUser.Site);

            // Day, a plain class with one enum property, shows that enum values are copied too.
            var storedDay = new Day { Of = DayOfWeek.Sunday };
            Util.CopyFromModel(new Day { Of = DayOfWeek.Friday }, ref storedDay);
            Assert.Equal(DayOfWeek.Friday, storedDay.Of);
        }

        class Day
        {
            public DayOfWeek Of { get; set; }
        }
    }
}

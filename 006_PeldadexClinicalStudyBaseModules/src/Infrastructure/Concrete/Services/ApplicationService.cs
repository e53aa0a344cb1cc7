/*
 * Gives application code a database unit of work, lookup of settings by name, and conversion of
 * times between UTC and a user's local zone. Each instance creates its own SqlUnitOfWork. A user's
 * time zone comes from the site the user belongs to. It is cached in a static dictionary shared by
 * all instances, so after the first lookup a user's zone is served without database queries for
 * the life of the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Peldadex.ClinicalStudy.Base.Data.DBModel;
using Peldadex.ClinicalStudy.Base.Data.EF;
using Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services;
using Peldadex.ClinicalStudy.Base.Modules.Models.User;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Services
{
    public class ApplicationService : IApplicationService, IStudyServiceBase
    {
        #region IApplicationService members
        private readonly IUnitOfWork _unitOfWork;
        /// <summary>
        /// Each instance owns a fresh SqlUnitOfWork; UnitOfWork is virtual so a subclass can return
        /// another.
        /// </summary>
        public ApplicationService()
        {
            _unitOfWork = new SqlUnitOfWork();
        }
        public virtual IUnitOfWork UnitOfWork
        {
            get { return _unitOfWork; }
        }
        #endregion

        public virtual Setting FindSettingByName(string name)
        {
            // Gives null when no setting has that name; if several share it, the first one found
            // is returned.
            return UnitOfWork.Settings.Where(s => s.Name == name).FirstOrDefault();
        }

        #region Time Zones
        private static readonly Dictionary<int, TimeZoneInfo> UserTimezones = new Dictionary<int, TimeZoneInfo>();

        public virtual DateTime ConvertTimeFromUTC(int appUserId, DateTime universalTime)
        {
            // If the user or site is unknown, timeZone is null and the conversion call throws
            // ArgumentNullException.
            var timeZone = GetTimeZoneInfo(appUserId);
            // The Kind of the input is overwritten with Utc, so a value read without a kind is
            // taken as UTC rather than server local time.
            var utcTime = DateTime.SpecifyKind(universalTime, DateTimeKind.Utc);
            var localTime = TimeZoneInfo.ConvertTimeFromUtc(utcTime, timeZone);
            return localTime;
        }

        public virtual DateTime ConvertTimeToUTC(int appUserId, DateTime sourceTime)
        {
            var timeZone = GetTimeZoneInfo(appUserId);
            // Kind is forced to Unspecified because ConvertTimeToUtc throws for a Local-kind value
            // paired with a non-local zone; the clock value is read as wall time in the user's
            // zone.
            var unspecifiedTime = DateTime.SpecifyKind(sourceTime, DateTimeKind.Unspecified);
            var utcTime = TimeZoneInfo.ConvertTimeToUtc(unspecifiedTime, timeZone);
            return utcTime;
        }

        public virtual TimeZoneInfo GetTimeZoneInfo(int appUserId)
        {
            TimeZoneInfo timeZone;
            // The lock makes the check and the insert atomic; the database queries run while it is
            // held, so concurrent callers wait.
            lock (UserTimezones)
            {
                if (!UserTimezones.Keys.Contains(appUserId))
                {
                    var user = UnitOfWork.AppUsers.Where(au => au.AppUserId == appUserId).SingleOrDefault();
                    if (user == null)
                    {
                        // Unknown users and sites return null without being cached, so each later
                        // call queries the database again.
                        return null;
                    }
                    var site = UnitOfWork.Sites.Where(s => s.SiteId == user.SiteId).SingleOrDefault();
                    if (site == null)
                    {
                        return null;
                    }
                    // FindSystemTimeZoneById throws if the site's TimeZoneId is not a known zone
                    // id, and nothing is cached in that case.
                    timeZone = TimeZoneInfo.FindSystemTimeZoneById(site.TimeZoneId);
                    UserTimezones[appUserId] = timeZone;
                }
                else
                {
                    timeZone = UserTimezones[appUserId];
                }
            }
            return timeZone;
        }
        #endregion
    }
}

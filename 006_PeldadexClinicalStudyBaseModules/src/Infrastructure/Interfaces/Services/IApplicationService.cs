/*
 * Per-user time conversion to and from UTC, keyed by app user id, plus lookup of a user's time
 * zone and of a setting by name.
 */
using System;


using Peldadex.ClinicalStudy.Base.Data.DBModel;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Services {
    public interface IApplicationService : IStudyServiceBase {
        DateTime ConvertTimeFromUTC(int appUserId, DateTime universalTime);

        DateTime ConvertTimeToUTC(int appUserId, DateTime sourceTime);

        TimeZoneInfo GetTimeZoneInfo(int appUserId);

        Setting FindSettingByName(string name);
    }
}

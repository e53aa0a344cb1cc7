/*
 * Turns text into booleans and study status values into display labels. ToBool treats unparsable
 * text as false, while ToBoolNull returns null for it, so callers can tell a missing value from an
 * explicit false. The int overload of ToStatusUi casts to StudyStatus and hands off to the enum
 * overload, and ToStatusInt converts the other way.
 */
using System;
using Peldadex.ClinicalStudy.Base.Modules.Common.Enumeration;

namespace Peldadex.ClinicalStudy.Base.Modules.Common.Extenstions
{
    /// <summary>
    /// Represents Extention for string type.
    /// </summary>
    public static class StringExtention
    {
        public static bool ToBool(this string boolText)
        {
            bool result;
            // The return value of TryParse is ignored; on failure result is left false, so null,
            // empty or "yes" all give false, while "True" or "false" parse without regard to case.
            bool.TryParse(boolText, out result);
            return result;
        }

        public static bool? ToBoolNull(this string boolText)
        {
            // Every exception from bool.Parse becomes null, both the one thrown for null input and
            // the one for bad format.
            try
            {
                return bool.Parse(boolText);
            }
            catch
            {
                return null;
            }
        }

        public static string ToStatusUi(this int statusId)
        {
            // The cast does not check the value, so an int with no matching StudyStatus member
            // reaches the enum overload and comes back as "ERROR".
            return ((StudyStatus)statusId).ToStatusUi();
        }


        public static string ToStatusUi(this StudyStatus status)
        {
            switch (status)
            {
                case StudyStatus.ActiveStatus:
                    return "Active";
                case StudyStatus.CancelledStatus:
                    return "Cancelled";
                case StudyStatus.CompletedStatus:
                    return "Completed";
                case StudyStatus.DisabledStatus:
                    return "Disabled";
                case StudyStatus.EndedStatus:
                    return "Ended";
                case StudyStatus.HiddenStatus:
                    return "Hidden";
                case StudyStatus.IncompleteStatus:
                    return "Incomplete";
                case StudyStatus.InProgressStatus:
                    return "In Progress";
                case StudyStatus.NotStartedStatus:
                    return "Not Started";
                case StudyStatus.StartedStatus:
                    return "Started";
                case StudyStatus.TerminatedStatus:
                    return "Terminated";
                case StudyStatus.Unknown:
                    return "Unknown";
            }
            // Reached only by values that no case above matches.
            return "ERROR";
        }

        public static int ToStatusInt(this StudyStatus status)
        {
            // Gives back the number that ToStatusUi(int) would accept.
            return (int)status;
        }
    }
}

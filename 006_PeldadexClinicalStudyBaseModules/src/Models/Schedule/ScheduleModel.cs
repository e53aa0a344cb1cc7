using System;

namespace Peldadex.ClinicalStudy.Base.Modules.Models.Schedule
{
    /// <summary>
    /// One calendar event; the lower-case names are the ones the calendar script reads, and start
    /// and end are StartDate and EndDate as Unix seconds.
    /// </summary>
    public class ScheduleModel
    {
        public int id { get; set; }
        public string title { get; set; }
        public bool allDay { get; set; }
        public int AppUserId { get; set; }
        public int SubjectId { get; set; }
        public string Color { get; set; }
        public string Description { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        public long start
        {
            get { return ToUnixSeconds(StartDate); }
        }

        public long end
        {
            get { return ToUnixSeconds(EndDate); }
        }

        private static long ToUnixSeconds(DateTime time)
        {
            return (long)(time - new DateTime(1970, 1, 1)).TotalSeconds;
        }
    }
}

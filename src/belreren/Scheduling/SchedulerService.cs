/*
 * Keeps a process-wide list of recording windows and picks the next one: among the entries not yet
 * ended, the one with the earliest start, or null if there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace belreren.Scheduling
{
    public class ScheduleEntry
    {
        public ScheduleEntry(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; }

        public DateTime End { get; }

        public override string ToString()
        {
            // Shows the time left until End as hh:mm:ss; days are not shown, so 25 hours reads
            // 01:00:00.
            return (End - DateTime.Now).ToString(@"hh\:mm\:ss");
        }
    }

    public static class SchedulerService
    {
        private static readonly List<ScheduleEntry> Entries = new List<ScheduleEntry>();

        public static void AddSchedule(ScheduleEntry entry)
        {
            Entries.Add(entry);
        }

        public static void ClearSchedules()
        {
            Entries.Clear();
        }

        public static ScheduleEntry GetNextEntry()
        {
            DateTime now = DateTime.Now;
            // An entry that has started but not ended still counts and sorts ahead of later ones.
            return Entries.Where(entry => entry.End > now).OrderBy(entry => entry.Start).FirstOrDefault();
        }
    }
}

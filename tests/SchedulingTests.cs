/*
 * Tests how the scheduler chooses the next entry among a past, a near and a far window, and the
 * countdown text of the near one. It also tests that the capture path helper creates its folder
 * but not the file.
 */
using System;
using System.IO;
using belreren.Extensions;
using belreren.Scheduling;
using Xunit;

public class SchedulingTests
{
    [Fact]
    public void NextEntryIsTheEarliestNotYetEnded()
    {
        DateTime now = DateTime.Now;
        // The entry list is static and shared, so it is cleared before the checks.
        SchedulerService.ClearSchedules();
        Assert.Null(SchedulerService.GetNextEntry());
        ScheduleEntry later = new ScheduleEntry(now.AddHours(3.0), now.AddHours(4.0));
        ScheduleEntry earlier = new ScheduleEntry(now.AddHours(1.0), now.AddHours(2.0).AddSeconds(30.0));
        SchedulerService.AddSchedule(later);
        SchedulerService.AddSchedule(new ScheduleEntry(now.AddHours(-2.0), now.AddHours(-1.0)));
        SchedulerService.AddSchedule(earlier);
        // The past entry has ended and is skipped, and earlier starts before later.
        Assert.Same(earlier, SchedulerService.GetNextEntry());
        // End is about 2:00:30 away; a few seconds may pass before ToString runs, so the seconds
        // may read in the twenties.
        Assert.Matches(@"^02:00:[23]\d$", earlier.ToString());
        SchedulerService.ClearSchedules();
        Assert.Null(SchedulerService.GetNextEntry());
    }

    [Fact]
    public void CaptureFilePathIsNewFileInMadeFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Recordings");
        string path = folder.GetCaptureFilePath("rec_", ".ts");
        Assert.True(Directory.Exists(folder));
        Assert.Equal(folder, Path.GetDirectoryName(path));
        Assert.StartsWith("rec_", Path.GetFileName(path));
        Assert.Equal(".ts", Path.GetExtension(path));
        Assert.False(File.Exists(path));
        // Deletes the random parent folder, which removes Recordings with it.
        Directory.Delete(Path.GetDirectoryName(folder), true);
    }
}

/*
 * Tests the trial and registration rules against real user settings. Settings.Default is reset
 * before and after each test, so no stored name, key or trial start leaks from one test to the
 * next.
 */
using System;
using System.Globalization;
using Bookmarks.NET.Properties;
using Bookmarks.NET.Support;
using Xunit;

public sealed class RegistrationTests : IDisposable
{
    public RegistrationTests()
    {
        Settings.Default.Reset();
    }

    public void Dispose()
    {
        Settings.Default.Reset();
    }

    [Fact]
    public void UnregisteredCopyRunsAThirtyDayTrial()
    {
        Assert.False(Registration.IsValidRegistrationInfo());
        Assert.Equal(30, Registration.DaysLeftForTrial());
        // This call stores today as the trial start, which the next assertion reads back.
        Assert.Equal("30", Registration.GetOrAssignNagCount());
        Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), Settings.Default.TrialStart);
    }

    [Fact]
    public void WrongStoredKeyIsNotValid()
    {
        Settings.Default.RegistrationName = "A User";
        Settings.Default.RegistrationKey = "00000-00000-00000-00000";
        Assert.False(Registration.IsValidRegistrationInfo());
    }

    [Fact]
    public void TrialBegunThirtyOneDaysAgoHasExpired()
    {
        // Thirty-one days ago gives 30 - 31 = -1 days left, clamped to 0, which is reported as
        // Expired.
        Settings.Default.TrialStart = DateTime.Today.AddDays(-31).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        Assert.Equal(0, Registration.DaysLeftForTrial());
        Assert.Equal("Expired", Registration.GetOrAssignNagCount());
    }
}

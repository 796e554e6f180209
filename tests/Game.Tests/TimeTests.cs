/*
 * These tests check energy regeneration and the daily reset of ad counters. They rewrite saved
 * millisecond time stamps before pressing start, then read the energy label and countdown in
 * MainScene. ToMainAfter marks the last session as now and moves the energy stamp back some
 * minutes. TenMinutesLater simulates menu time by moving that stamp back ten more minutes instead
 * of waiting. The expected values show one energy per whole ten minutes, capped at 5, with "MAX"
 * shown at the cap.
 */
using Xunit;

public class TimeTests : PlayerStepsTest
{
    const string Energy = "Canvas/Image_power/power/Text_power_num";

    const string Countdown = "Canvas/Image_power/Tex_powerProgress";

    /// <summary>
    /// Milliseconds in a minute, matching the 13-digit time stamps.
    /// </summary>
    const long Minute = 60 * 1000;

    /// <summary>Into MainScene with the saved time stamps set as a session of today left them, the energy stamp some minutes ago.</summary>
    static void ToMainAfter(long _minutesAway, int _energy = 3)
    {
        StartGame();
        long now = DalsaDexDateUtils.GetTimeStamp13();
        // Setting the last session to now keeps the daily reset out of the energy tests.
        Save.playerConfigsData.lastTimeStamp = now;
        Save.playerConfigsData.adsEnergyTimeStamp = now - _minutesAway * Minute;
        Save.GetItemsPropData(2001).number = _energy;
        Click("Canvas/Btn_start");
        Until(() => Scene == "MainScene" && Shown("Canvas/LevelModelPanel"), 5, "MainScene");
        Frames(2);
    }

    /// <summary>Ten more minutes pass while the menu is open.</summary>
    static void TenMinutesLater()
    {
        Save.playerConfigsData.adsEnergyTimeStamp -= 10 * Minute;
        Frames(2);
    }

    [Fact]
    public void Energy_PlusOnePerTenMinutes_AlsoForTimeAway()
    {
        ToMainAfter(11);
        Assert.Equal("X4", Text(Energy));
        // Eleven minutes give one energy and leave one minute used, so nine minutes remain; the
        // text is "8:59" if a second ticks over before reading.
        Assert.Contains(Text(Countdown), new[] { "9:0", "8:59" });
        TenMinutesLater();
        Assert.Equal("X5", Text(Energy));
        Assert.Equal("MAX", Text(Countdown));
        Assert.Equal(5, Saved().GetItemsPropData(2001).number);
    }

    [Theory]
    [InlineData(5, 3, 3)]
    [InlineData(25, 3, 5)]
    [InlineData(60, 5, 5)]
    public void EnergyForTimeAway_WholeTenMinutesOnly_CappedAtMax(long minutesAway, int energy, int expected)
    {
        ToMainAfter(minutesAway, energy);
        Assert.Equal("X" + expected, Text(Energy));
        Assert.Equal(expected == 5, Text(Countdown) == "MAX");
        TenMinutesLater();
        // The 25-minute case is already at 5, so Min keeps the expected value at the cap.
        Assert.Equal("X" + System.Math.Min(expected + 1, 5), Text(Energy));
    }

    [Theory]
    [InlineData(1, true)]
    [InlineData(0, false)]
    public void DailyAdCounters_ResetOnTheNextDay(int daysAgo, bool reset)
    {
        StartGame();
        PlayerConfigsData data = Save.playerConfigsData;
        data.lastTimeStamp = DalsaDexDateUtils.GetTimeStamp13() - daysAgo * 24 * 60 * Minute;
        // Zeroing every counter makes a refill by the reset visible.
        data.adsCoinsTimes = data.adsGiftTimes = data.coinsGiftTimes = data.adsShieldTimes = data.adsEnergyTimes = 0;
        Click("Canvas/Btn_start");
        Until(() => Scene == "MainScene" && Shown("Canvas/LevelModelPanel"), 5, "MainScene");
        PlayerConfigsData saved = Saved().playerConfigsData;
        Assert.Equal(reset ? new[] { 3, 3, 3, 3, 5 } : new[] { 0, 0, 0, 0, 0 },
            new[] { saved.adsCoinsTimes, saved.adsGiftTimes, saved.coinsGiftTimes, saved.adsShieldTimes, saved.adsEnergyTimes });
        Click(LevelContent + "1");
        Seconds(0.5f);
        // With adsShieldTimes left at 0, the shield ad button click is expected to fail.
        Assert.Equal(reset, Scenes.Click(LevelStart + "Btn_adsHuDun"));
    }
}

/*
 * Tests the end panel after a win or a death. It covers reviving once by a rewarded video or for
 * 200 coins, the revive countdown and the three ways out after giving up. On a win it checks
 * stars, coins, the gear reward, the newest level and when an interstitial plays. Saved data is
 * read back through Saved(), a fresh load of the save files, so the assertions check what was
 * written to disk rather than the live singleton. Video and interstitial counts add both ad
 * networks, so a test does not depend on which one filled.
 */
using UnityEngine.UI;
using Xunit;

public class EndPanelTests : LevelTest
{
    const string Route1 = "right,down,left";

    /// <summary>
    /// Reads the coin count (item 2003) from a fresh load of the save files.
    /// </summary>
    static int Coins => Saved().GetItemsPropData(2003).number;

    /// <summary>
    /// Interstitials from both networks added, taken before and after an action.
    /// </summary>
    static int Interstitials => GoogleMobileAds.Api.InterstitialAd.shownCount + AudienceNetwork.InterstitialAd.shownCount;

    /// <summary>Plays the route to the goal and waits until the win buttons work.</summary>
    static void WinWith(string _route)
    {
        Route(_route);
        // The button being shown is not enough: the test also waits until its Button component is
        // enabled, because clicks before that would not count.
        Until(() => Shown(Win + "Btn_again") && Scenes.Get<Button>(Find(Win + "Btn_again")).enabled, 4, "win buttons");
    }

    [Fact]
    public void Lose_ReviveByAdOnce_SecondDeathLoses()
    {
        PlayLevel(2);
        DieOnLevel2();
        // Baseline of rewarded videos from both networks.
        int videos = Videos;
        Click(Revive + "Btn_adsFuHuo");
        Seconds(1);
        Assert.Equal(videos + 1, Videos);
        Assert.False(Shown("Canvas/EndPanel"));
        Assert.False(Configs.isPlayerDie);
        // The hero is back on (3, 5), the cell level 2 starts on in the other tests.
        Assert.Equal((3, 5), HeroCell());
        // Dies again by the same route; the ad revive is not offered a second time.
        Route("right,up");
        Until(() => Shown(Lose + "Btn_againGame"), 3, "lose view");
        Assert.False(Shown(Revive + "Btn_adsFuHuo"));
        Assert.Equal("Level - 2\nYou Lose", Text(Lose + "Text_title"));
        // The count of item 2001 is 2 after this death.
        Assert.Equal(2, Saved().GetItemsPropData(2001).number);
    }

    /// <summary>
    /// After giving up, each of the three buttons on the lose view is tried in turn.
    /// </summary>
    [Theory]
    [InlineData("Btn_againGame")]
    [InlineData("Btn_luckDraw")]
    [InlineData("Btn_exitJieSuan")]
    public void Lose_GiveUpCostsEnergy_ThenRetryLuckDrawOrMain(string _button)
    {
        PlayLevel(2);
        DieOnLevel2();
        Click(Revive + "Btn_exitFuHuo");
        Seconds(0.5f);
        Assert.True(Shown(Lose + _button));
        Assert.Equal(2, Saved().GetItemsPropData(2001).number);
        // Baseline for the luck draw case, which is expected to play one rewarded video.
        int videos = Videos;
        Click(Lose + _button);
        Seconds(0.5f);
        switch (_button)
        {
            case "Btn_againGame":
                // Playing again goes through the LevelStartPanel and puts the hero back on the
                // level's start cell.
                Click("Canvas/LevelStartPanel/BG/Btn_startGame");
                Until(() => Scene == "GameScene" && Configs.player_gameObject != null && !Configs.isPlayerDie, 5, "GameScene again");
                Assert.Equal((3, 5), HeroCell());
                break;
            case "Btn_luckDraw":
                Until(() => Scene == "MainScene" && Shown("Canvas/LuckDrawPanel"), 5, "luck draw");
                Assert.Equal(videos + 1, Videos);
                break;
            // Exiting returns to the level select without opening the luck draw.
            default:
                Until(() => Scene == "MainScene" && Shown("Canvas/LevelModelPanel"), 5, "MainScene");
                Assert.False(Shown("Canvas/LuckDrawPanel"));
                break;
        }
    }

    /// <summary>
    /// 250 coins revive and leave 250 - 200 = 50; with 199 there is no revive, the coins stay and
    /// the ad button and a tip remain.
    /// </summary>
    [Theory]
    [InlineData(250, true, 50)]
    [InlineData(199, false, 199)]
    public void Revive_ByTwoHundredCoins_TooFewShowsTip(int _coins, bool _revived, int _left)
    {
        PlayLevel(2, _save => _save.GetItemsPropData(2003).number = _coins); // coins set up
        DieOnLevel2();
        Click(Revive + "Btn_jinBiFuHuo");
        Seconds(1);
        Assert.Equal(_left, Coins);
        // A revive leaves isPlayerDie false, so "revived" is the negation of it.
        Assert.Equal(_revived, !Configs.isPlayerDie);
        Assert.Equal(!_revived, Shown(Revive + "Btn_adsFuHuo"));
        Assert.Equal(!_revived, Shown("Canvas/SomeTipPanel"));
        if (!_revived)
        {
            Assert.Equal("You don't have\nenough gold coins!", Text("Canvas/SomeTipPanel/BG/Tex_display"));
        }
    }

    [Fact]
    public void Revive_CountdownRunsOut_GivesUp()
    {
        PlayLevel(2);
        DieOnLevel2();
        // The countdown starts at 10; waiting 11 seconds lets it run out.
        Assert.Equal("REVIVE 10", Text(Revive + "Text_countDown"));
        Seconds(11);
        Assert.False(Shown(Revive + "Btn_adsFuHuo"));
        // Running out acts as giving up: the revive view is gone and the lose view is shown.
        Assert.True(Shown(Lose + "Btn_againGame"));
        Assert.Equal(2, Saved().GetItemsPropData(2001).number);
    }

    [Fact]
    public void Win_StarsSavedNextLevelOpenCoinsAndGearReward_NextLevel()
    {
        PlayLevel(1);
        int pages = Interstitials;
        WinWith(Route1);
        Assert.Equal("Level - 1\nYou Win", Text(Win + "Text_title"));
        // All three stars must be lit on a first clean win.
        for (int i = 1; i <= 3; i++)
        {
            Assert.True(Shown(Win + "BG_start/Star_" + i + "/star_up"));
        }
        Assert.Equal("+25", Text(Win + "Icon/Text_addDis"));
        LoadSaveXML saved = Saved();
        // Level 1 is saved as passed, with 3 stars and its reward taken.
        Assert.Equal((1, 3, 1), (saved.GetLevelStarData(1).isPass, saved.GetLevelStarData(1).starNum, saved.GetLevelStarData(1).isGetReward));
        Assert.Equal(2, saved.playerConfigsData.newLevel);
        // 500 starting coins, +1 for the level 1 win (the level 2 win below gives +2) and +25 as
        // the gear reward.
        Assert.Equal(500 + 1 + 25, saved.GetItemsPropData(2003).number);
        Click(Win + "Btn_nextLevel");
        Seconds(0.5f);
        // Going on from level 1 to level 2 shows no interstitial.
        Assert.Equal(pages, Interstitials);
        Assert.Equal("Level - 2", Text("Canvas/LevelStartPanel/BG/Text_title"));
        Click("Canvas/LevelStartPanel/BG/Btn_startGame");
        Until(() => Scene == "GameScene" && Configs.player_gameObject != null && Configs.currentLevel == 2, 5, "level 2");
        Seconds(0.5f);
        Assert.Equal((3, 5), HeroCell());
    }

    /// <summary>
    /// Only going on from level 11 shows an interstitial; playing level 1 again shows none, and
    /// going home from it shows one.
    /// </summary>
    [Theory]
    [InlineData(1, Route1, "Btn_again", "Level - 1", 0)]
    [InlineData(11, "up,right,down,left", "Btn_nextLevel", "Level - 12", 1)]
    [InlineData(1, Route1, "Btn_home", "MainScene", 1)]
    public void Win_AgainNextPastTenWithInterstitialOrHome(int _level, string _route, string _button, string _to, int _pages)
    {
        PlayLevel(_level);
        int pages = Interstitials;
        WinWith(_route);
        Click(Win + _button);
        Seconds(0.5f);
        Assert.Equal(pages + _pages, Interstitials);
        if (_to == "MainScene")
        {
            Until(() => Scene == "MainScene", 2, "MainScene");
        }
        else
        {
            // Again and next land on the LevelStartPanel of the target level, checked by its
            // title.
            Assert.Equal(_to, Text("Canvas/LevelStartPanel/BG/Text_title"));
        }
    }

    [Fact]
    public void Win_GoldCoinSkillAddsHalfTheCoins()
    {
        PlayLevel(1, _save => _save.playerConfigsData.role = 1002); // a bought role, set up
        WinWith(Route1);
        // With role 1002 the same win gives 2 coins more than the plain 500 + 1 + 25.
        Assert.Equal(500 + 2 + 1 + 25, Coins);
    }

    [Fact]
    public void Win_EvenLevelGearRewardIsAShield()
    {
        PlayLevel(2);
        WinWith("right,down,left");
        // Level 2's gear reward shows "+1", and the shield count becomes 2 + 1 = 3.
        Assert.Equal("+1", Text(Win + "Icon/Text_addDis"));
        Assert.Equal(3, Saved().GetItemsPropData(2002).number);
        // No coin reward is added, only the +2 for the level.
        Assert.Equal(500 + 2, Coins);
    }

    [Fact]
    public void Win_ReplayRaisesStarsNoSecondGearRewardNewLevelNotLowered()
    {
        // Set up (long to play): level 1 passed with 2 stars and its reward taken, level 2 passed, newest level 3.
        PlayLevel(1, _save =>
        {
            _save.GetLevelStarData(1).isPass = 1;
            _save.GetLevelStarData(1).starNum = 2;
            _save.GetLevelStarData(1).isGetReward = 1;
            _save.GetLevelStarData(2).isPass = 1;
            _save.playerConfigsData.newLevel = 3;
        });
        WinWith(Route1);
        LoadSaveXML saved = Saved();
        // The stars are raised from the saved 2 to 3.
        Assert.Equal(3, saved.GetLevelStarData(1).starNum);
        // newLevel stays 3 and is not lowered to 2.
        Assert.Equal(3, saved.playerConfigsData.newLevel);
        // Only the +1 for the win is paid, since the gear reward was already taken.
        Assert.Equal(500 + 1, saved.GetItemsPropData(2003).number);
        Assert.Equal("\nCompleted", Text(Win + "Text_dis"));
        // The gear reward icon is hidden; "Completed" is shown in its place.
        Assert.False(Shown(Win + "Icon"));
    }
}

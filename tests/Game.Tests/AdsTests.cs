/*
 * Tests how ads and analytics follow the player's steps. A shield bought with a rewarded video, a
 * banner during play and an interstitial on the way home are each counted through the ad SDKs'
 * static counters, taking Audience Network when Google Mobile Ads reports no fill. Level events
 * are read from FB.loggedEvents. Each test reads the counters before acting and asserts only on
 * the change. The steps shared by these tests live in PlayerStepsTest.
 */
using Facebook.Unity;
using Xunit;
using Fb = AudienceNetwork;
using Mob = GoogleMobileAds.Api;

public class AdsTests : PlayerStepsTest
{
    [Fact]
    public void Ads_BannerInterstitialAndRewardedVideo()
    {
        // These counters are not set back per test, so each assertion adds the expected change to
        // these starting values.
        int banners = Mob.BannerView.showingCount, pages = Mob.InterstitialAd.shownCount, videos = Mob.RewardBasedVideoAd.shownCount;
        OpenLevelStart(1);
        Click(LevelStart + "Btn_adsHuDun");
        Assert.Equal(videos + 1, Mob.RewardBasedVideoAd.shownCount);
        InGame();
        // With no video the no-fill case below expects 2 shields, so the watched video adds one: 2
        // + 1 = 3.
        Assert.Equal(3, Save.GetItemsPropData(2002).number);
        Assert.Equal(banners + 1, Mob.BannerView.showingCount);
        WinLevel1();
        ClickWhenReady("Canvas/EndPanel/BG_success/Btn_home");
        // Leaving through Btn_home takes the banner down, so the showing count falls back to its
        // starting value.
        Assert.Equal(banners, Mob.BannerView.showingCount);
        Until(() => Scene == "MainScene", 2, "MainScene");
        Assert.Equal(pages + 1, Mob.InterstitialAd.shownCount);
    }

    /// <summary>
    /// The Google network always reports no fill here; Audience Network either fills or does not.
    /// </summary>
    [Theory]
    [InlineData(true, false)]
    [InlineData(true, true)]
    public void AdNetworks_FallBackToFacebook_NoFillShowsNoVideoTip(bool mobNoFill, bool fbNoFill)
    {
        Mob.MobileAds.testNoFill = mobNoFill;
        Fb.AdSettings.testNoFill = fbNoFill;
        int mobBanners = Mob.BannerView.showingCount, fbBanners = Fb.AdView.showingCount;
        int mobVideos = Mob.RewardBasedVideoAd.shownCount, fbVideos = Fb.RewardedVideoAd.shownCount;
        OpenLevelStart(1);
        Click(LevelStart + "Btn_adsHuDun");
        Assert.Equal(mobVideos + (mobNoFill ? 0 : 1), Mob.RewardBasedVideoAd.shownCount);
        // An Audience Network video is shown only when Google fails and Audience Network fills.
        Assert.Equal(fbVideos + (mobNoFill && !fbNoFill ? 1 : 0), Fb.RewardedVideoAd.shownCount);
        Assert.Equal(fbNoFill ? 2 : 3, Save.GetItemsPropData(2002).number);
        // With both networks empty, the tip must say "No Video", the panel stays in MainScene and
        // the level has to be started by hand.
        if (fbNoFill)
        {
            Seconds(0.5f);
            Assert.True(Shown("Canvas/SomeTipPanel"));
            Assert.StartsWith("No Video", Text("Canvas/SomeTipPanel/BG/Tex_display"));
            Assert.Equal("MainScene", Scene);
            Click(LevelStart + "Btn_startGame");
        }
        InGame();
        // The banner follows the same fallback rule as the video.
        Assert.Equal(mobBanners + (mobNoFill ? 0 : 1), Mob.BannerView.showingCount);
        Assert.Equal(fbBanners + (mobNoFill && !fbNoFill ? 1 : 0), Fb.AdView.showingCount);
    }

    [Fact]
    public void FacebookInterstitial_StillShownAfterItsVideoWasWatchedAndNotRefilled()
    {
        Mob.MobileAds.testNoFill = true;
        int fbPages = Fb.InterstitialAd.shownCount;
        OpenLevelStart(1);
        // Audience Network fills while the level start opens and fails only from here on, so the
        // interstitial expected on the way home must come without a new fill.
        Fb.AdSettings.testNoFill = true;
        Click(LevelStart + "Btn_adsHuDun");
        InGame();
        WinLevel1();
        ClickWhenReady("Canvas/EndPanel/BG_success/Btn_home");
        Until(() => Scene == "MainScene", 2, "MainScene");
        Assert.Equal(fbPages + 1, Fb.InterstitialAd.shownCount);
    }

    [Fact]
    public void LevelAnalytics_StartSuccessAndFirstPass()
    {
        PlayLevel(1);
        // Reaching GameScene logs only the level start.
        Assert.Equal(new[] { SdksManager.EVENT_LEVEL_START }, FB.loggedEvents);
        WinLevel1();
        // A first win adds the success event and then the user-level event, in that order.
        Assert.Equal(new[] { SdksManager.EVENT_LEVEL_START, SdksManager.EVENT_LEVEL_SUCCESS, SdksManager.EVENT_USER_LEVEL }, FB.loggedEvents);
    }

    [Fact]
    public void LevelAnalytics_FirstPassOnlyOnce_FailOnGivingUp()
    {
        PlayLevel(1);
        WinLevel1();
        ClickWhenReady("Canvas/EndPanel/BG_success/Btn_again");
        Seconds(0.5f);
        Click("Canvas/LevelStartPanel/BG/Btn_startGame");
        InGame();
        // The start event of the replay was logged before this clear, so only the win is seen
        // next.
        FB.loggedEvents.Clear();
        WinLevel1();
        // A second pass of level 1 logs success without the user-level event.
        Assert.Equal(new[] { SdksManager.EVENT_LEVEL_SUCCESS }, FB.loggedEvents);
        ClickWhenReady("Canvas/EndPanel/BG_success/Btn_nextLevel");
        Seconds(0.5f);
        Click("Canvas/LevelStartPanel/BG/Btn_startGame");
        InGame();
        LoseLevel2();
        // Moving on to level 2 logs its start, and giving up after dying logs the fail event.
        Assert.Equal(new[] { SdksManager.EVENT_LEVEL_SUCCESS, SdksManager.EVENT_LEVEL_START, SdksManager.EVENT_LEVEL_FAIL }, FB.loggedEvents);
    }
}

/// <summary>
/// Player steps shared by the ads, purchase, save, time and sound tests.
/// </summary>
public abstract class PlayerStepsTest : LevelTest
{
    /// <summary>From the loading screen into the level select with the LevelStartPanel of a level shown.</summary>
    protected static void OpenLevelStart(int level)
    {
        // ToMain raises the newest open level to this one, so its button in the level list can be
        // clicked.
        ToMain(level);
        Click(LevelContent + level);
        // Stops at the LevelStartPanel without pressing start, so a test can use the panel's ad
        // button first.
        Seconds(0.5f);
    }

    /// <summary>Right, down, left on level 1: "You Win".</summary>
    protected static void WinLevel1()
    {
        Route("right,down,left");
        // Fails the test if the win view is not up within 3 seconds.
        Until(() => Shown("Canvas/EndPanel/BG_success"), 3, "You Win");
    }

    /// <summary>Level 2: right, up into the electric wall; the revive view given up -> "You Lose".</summary>
    protected static void LoseLevel2()
    {
        DieOnLevel2();
        // Pressing exit on the revive view gives up the revive and leads to the lose view.
        ClickWhenReady(Revive + "Btn_exitFuHuo");
        Seconds(0.5f);
    }
}

/*
 * Scripted players drive MainScene through its menus (main screen, level select, level start,
 * options, tip panel and gift box) and check both the screen and the save. Many tests pass a
 * set-up lambda to Menu that edits Save before the menu is checked. They then assert on UI text
 * and visibility, and on the save data held in memory (Save) or read back through Saved().
 * MenuTest adds the shared helpers. Its Pass marks a level won with a star count, StarsShown
 * counts lit stars under an object, and Clickable checks that a button is visible before reading
 * whether it is interactable.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Helpers for the MainScene tests: a returning player's menu, the saves as read back from the files, ads shown.
/// </summary>
public abstract class MenuTest : GameTest
{
    /// <summary>
    /// Path prefix of the tip panel's body; its shop button, exit button, message text and icon all
    /// hang under it.
    /// </summary>
    protected const string Tip = "Canvas/TipPanel/BG/";

    /// <summary>
    /// Sets only isPass and starNum on the level's star data. Reward flags and newLevel stay as
    /// they are, so callers set those separately when a test needs them.
    /// </summary>
    protected static void Pass(int _level, int _stars)
    {
        Save.GetLevelStarData(_level).isPass = 1;
        Save.GetLevelStarData(_level).starNum = _stars;
    }

    /// <summary>
    /// Counts active objects named star_up under the given object. For example, Pass(2, 2) should
    /// light exactly 2 of them on level button 2.
    /// </summary>
    protected static int StarsShown(string _path) => Scenes.Under(Find(_path)).Count(o => o.name == "star_up" && o.activeInHierarchy);

    /// <summary>
    /// Fails the test, naming the path, if the object has no Button or is hidden, so a false return
    /// always means a visible but disabled button.
    /// </summary>
    protected static bool Clickable(string _path)
    {
        Button button = Scenes.Get<Button>(Find(_path));
        // The assertion runs before button.interactable is read, so a missing Button fails here
        // with the path and not as a null dereference on the next line.
        Assert.True(button != null && Shown(_path), _path);
        return button.interactable;
    }
}

/// <summary>
/// Main menu, level select, level start, options and the gift box.
/// </summary>
public class MenuTests : MenuTest
{
    /// <summary>
    /// Path prefix of the gift box panel's body, used by the two gift box tests.
    /// </summary>
    const string Gift = "Canvas/OpenBoxPanel/BG/";

    [Fact]
    public void MainMenu_ShowsCoinsEnergyCountdown_TabsSwitch_BackKeyToLoadScene()
    {
        Menu();
        Assert.Equal("500", Text("Canvas/Image_jinBi/Text_JinBiNum"));
        Assert.Equal("X3", Text("Canvas/Image_power/power/Text_power_num"));
        // Accepts a countdown just reset to 10:0 or still counting in the 9-minute range, so
        // timing jitter between scene load and the check does not fail the test.
        Assert.Matches("^(10:0|9:[0-9]+)$", Text("Canvas/Image_power/Tex_powerProgress"));
        Assert.False(Shown("Canvas/Mask"));

        // Each tab click must show its own panel and hide the one opened before it, so only one of
        // the three panels is up at a time.
        Click("Canvas/Btn_shop");
        Assert.True(Shown("Canvas/ShopPanel") && !Shown("Canvas/LevelModelPanel"));
        Click("Canvas/Btn_option");
        Assert.True(Shown("Canvas/OptionPanel") && !Shown("Canvas/ShopPanel"));
        Click("Canvas/Btn_levelModel");
        Assert.True(Shown("Canvas/LevelModelPanel") && !Shown("Canvas/OptionPanel"));

        Scenes.Key(KeyCode.Escape);
        Assert.Equal("LoadScene", Scene);
    }

    [Fact]
    public void MainMenu_FirstRun_GuideMaskLocksButtons_AndRestoresRemoveAds()
    {
        // Registering product 2004 as paid before the first start lets the check below confirm
        // that the save restores it (isHave 1) on its own.
        UnityEngine.Purchasing.StandardPurchasingModule.testPaidProducts.Add("2004"); // bought on an earlier install
        ToMain();
        Assert.True(Shown("Canvas/Mask"));
        // While the guide mask is up, every one of these five buttons must be disabled, and level
        // 1's button must stay usable.
        foreach (string button in new[] { "Canvas/Btn_shop", "Canvas/Btn_option", "Canvas/Image_power/Btn_add", "Canvas/Image_jinBi/Btn_add", "Canvas/LevelModelPanel/Image_gift/Btn_openGift" })
        {
            Assert.False(Clickable(button), button);
        }
        Assert.True(Clickable(LevelContent + "1"));
        Assert.Equal(1, Saved().GetItemsPropData(2004).isHave);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MainMenu_BackFromALostGame_OpensLuckDrawOrEnergyTip(bool _luckDraw)
    {
        StartGame();
        // With one unit of energy, this lost game uses up the last of it, so playing again
        // afterwards cannot start a level.
        Save.GetItemsPropData(2001).number = 1; // the last energy; level 2 right, up: into the electric wall
        PlayLevel(2);
        Scenes.Swipe("right");
        Seconds(1);
        Scenes.Swipe("up");
        Until(() => Shown("Canvas/EndPanel/BG_fuHuo"), 5, "revive view");
        Seconds(0.5f);
        Click("Canvas/EndPanel/BG_fuHuo/Btn_exitFuHuo");
        Seconds(0.5f);
        // Luck draw ends in MainScene with the LuckDrawPanel. Playing again with no energy left
        // ends in MainScene with the energy TipPanel instead, and the two asserts below check that
        // exactly one of them is open.
        if (_luckDraw)
        {
            Click("Canvas/EndPanel/BG_jieSuan/Btn_luckDraw");
        }
        else
        {
            Click("Canvas/EndPanel/BG_jieSuan/Btn_againGame");
            Seconds(0.5f);
            Click("Canvas/LevelStartPanel/BG/Btn_startGame");
        }
        Until(() => Scene == "MainScene", 3, "MainScene");
        Frames(1);
        Assert.Equal(_luckDraw, Shown("Canvas/LuckDrawPanel"));
        Assert.Equal(!_luckDraw, Shown("Canvas/TipPanel"));
    }

    [Fact]
    public void LevelSelect_PassedNewestLocked_Stars_GiftTip_ButtonOpensLevelStart()
    {
        Menu(() =>
        {
            Pass(1, 3);
            Pass(2, 2);
            Save.playerConfigsData.newLevel = 3;
        }); // levels 1 and 2 won earlier
        // Fifteen numbered level buttons exist, and the extra clone after them reads ComingSoon.
        Assert.Equal(15, Enumerable.Range(1, 15).Count(l => Find(LevelContent + l) != null));
        Assert.Equal("ComingSoon", Text(LevelContent + "Btn_level(Clone)"));
        // With newLevel 3, levels 1 to 3 can be clicked and 4 and 5 cannot. The notClick overlay
        // checks below show the same split (absent on 3, present on 4).
        Assert.Equal(new[] { true, true, true, false, false }, Enumerable.Range(1, 5).Select(l => Clickable(LevelContent + l)));
        Assert.Equal(new[] { 3, 2 }, new[] { StarsShown(LevelContent + "1"), StarsShown(LevelContent + "2") });
        Assert.False(Shown(LevelContent + "3/notClick"));
        Assert.True(Shown(LevelContent + "4/notClick"));
        // The gift tip dot is expected to be up for a returning player set up this way.
        Assert.True(Shown("Canvas/LevelModelPanel/Image_gift/tip"));

        Click(LevelContent + "2");
        Seconds(0.5f);
        Assert.True(Shown("Canvas/LevelModelPanel/LevelStartPanel"));
        // Clicking level 2 sets Configs.currentLevel before the game starts, and the title shows
        // the same number.
        Assert.Equal(2, Configs.currentLevel);
        Assert.Equal("Level - 2", Text(LevelStart + "Text_title"));
    }

    [Fact]
    public void LevelStart_TitleStarsRewardTip_ExitCloses_StartGoesThroughProgressToGame()
    {
        Menu(() =>
        {
            Pass(1, 3);
            // With isGetReward 1, the start panel for level 1 reads Completed instead of the gear
            // reward hint that level 2 shows below.
            Save.GetLevelStarData(1).isGetReward = 1;
            Save.playerConfigsData.newLevel = 2;
        }); // level 1 won with its gear reward
        Click(LevelContent + "1");
        Seconds(0.5f);
        Assert.Equal("Level - 1", Text(LevelStart + "Text_title"));
        Assert.Equal(3, StarsShown(LevelStart + "BG_start"));
        Assert.Equal("Completed", Text(LevelStart + "Text_tips"));
        Click(LevelStart + "Btn_exit");
        Seconds(0.5f);
        Assert.False(Shown("Canvas/LevelModelPanel/LevelStartPanel"));

        Click(LevelContent + "2");
        Seconds(0.5f);
        Assert.Equal(0, StarsShown(LevelStart + "BG_start"));
        Assert.Equal("Collect all gears at the checkpoint to get free Shield", Text(LevelStart + "Text_tips"));
        Click(LevelStart + "Btn_startGame");
        // After one frame the game is on the ProgressScene, and within 3 seconds it reaches
        // GameScene with the chosen level still current.
        Frames(1);
        Assert.Equal("ProgressScene", Scene);
        Until(() => Scene == "GameScene", 3, "GameScene");
        Assert.Equal(2, Configs.currentLevel);
    }

    [Fact]
    public void LevelStart_NoEnergy_TipPanel_ItsShopButtonOpensShop()
    {
        // Zero energy makes Btn_startGame keep the player in MainScene and open the tip panel,
        // whose shop button then swaps it for the shop.
        Menu(() => Save.GetItemsPropData(2001).number = 0); // energy spent in lost games
        Click(LevelContent + "1");
        Seconds(0.5f);
        Click(LevelStart + "Btn_startGame");
        Frames(1);
        Assert.Equal("MainScene", Scene);
        Assert.True(Shown("Canvas/TipPanel"));
        Seconds(0.5f);
        Click(Tip + "Btn_shop");
        Seconds(0.5f);
        Assert.False(Shown("Canvas/TipPanel"));
        Assert.True(Shown("Canvas/ShopPanel") && !Shown("Canvas/LevelModelPanel"));
    }

    [Fact]
    public void LevelStart_ShieldForAnAd_AddsSavedShieldAndStarts()
    {
        Menu();
        int videos = Videos;
        Click(LevelContent + "1");
        Seconds(0.5f);
        Click(LevelStart + "Btn_adsHuDun");
        // Exactly one video is counted for the shield. The saved shield count rises to 3 and
        // adsShieldTimes reads 2, and the game then starts without pressing start.
        Assert.Equal(videos + 1, Videos);
        LoadSaveXML saved = Saved();
        Assert.Equal(3, saved.GetItemsPropData(2002).number);
        Assert.Equal(2, saved.playerConfigsData.adsShieldTimes);
        Until(() => Scene == "GameScene", 3, "GameScene");
    }

    /// <summary>
    /// Level numbers are mapped before display. 12 stays 12, while 13 wraps to 1, and both the
    /// title and Configs.currentLevel follow the mapped value.
    /// </summary>
    [Theory]
    [InlineData(12, 12)]
    [InlineData(13, 1)]
    public void LevelStart_LevelsPastCountMinus3_WrapToLevel1(int _level, int _shown)
    {
        Menu(() => Save.playerConfigsData.newLevel = _level); // reached that level
        Click(LevelContent + _level);
        Seconds(0.5f);
        Assert.Equal("Level - " + _shown, Text(LevelStart + "Text_title"));
        Assert.Equal(_shown, Configs.currentLevel);
    }

    [Theory]
    [InlineData(2001, "Energy", "icon_energy")]
    [InlineData(2003, "Coins", "icon_coins")]
    public void TipPanel_NamesTheMissingItemWithItsIcon_ExitCloses(int _item, string _name, string _icon)
    {
        // no energy at a level start, or too few coins for a role after level 1 was won
        if (_item == 2001)
        {
            Menu(() => Save.GetItemsPropData(2001).number = 0);
            Click(LevelContent + "1");
            Seconds(0.5f);
            Click(LevelStart + "Btn_startGame");
        }
        else
        {
            Menu(() =>
            {
                Pass(1, 3);
                Save.GetItemsPropData(2003).number = 100;
            });
            Click("Canvas/Btn_shop");
            Seconds(0.5f);
            Click("Canvas/ShopPanel/BG/Btn_role");
            Seconds(0.5f);
            Click("Canvas/ShopPanel/BG/RoleScroll/Viewport/Content/RoleShopItem(Clone)/1002");
        }
        Seconds(0.5f);
        Assert.Equal("You don't have\nenough " + _name + "!", Text(Tip + "Tex_display"));
        Assert.Equal(_icon, Scenes.Get<Image>(Find(Tip + "Ima_icon")).sprite.name);
        Click(Tip + "Btn_exit");
        Seconds(0.5f);
        Assert.False(Shown("Canvas/TipPanel"));
        // Exiting the coin tip returns to the still-open shop, while the energy tip closes onto
        // the level select with no shop open.
        Assert.Equal(_item == 2003, Shown("Canvas/ShopPanel"));
    }

    [Fact]
    public void Options_TogglesSaved_SoundVolumeFollows()
    {
        Menu();
        Click("Canvas/Btn_option");
        Seconds(0.5f);
        AudioSource bgm = Scenes.Get<AudioSource>(Find("AudioSourceList/bgm(Clone)"));
        // Music volume follows the sound toggle directly, 1 when on and 0 when off. The toggles
        // are written to the save as 1 or 0 right away.
        Assert.Equal(1f, bgm.volume);

        Assert.True(Scenes.SetToggle("Canvas/OptionPanel/BG/Tog_soundEffect", false), Scenes.Why);
        Assert.True(Scenes.SetToggle("Canvas/OptionPanel/BG/Tog_screenVibrates", false), Scenes.Why);
        Assert.Equal(0f, bgm.volume);
        Assert.Equal((0, 0), (Saved().playerConfigsData.isPlaySound, Saved().playerConfigsData.isPlayVibrates));

        Assert.True(Scenes.SetToggle("Canvas/OptionPanel/BG/Tog_soundEffect", true), Scenes.Why);
        Assert.Equal(1f, bgm.volume);
        Assert.Equal((1, 0), (Saved().playerConfigsData.isPlaySound, Saved().playerConfigsData.isPlayVibrates));

        // Leaving and reopening the options must rebuild the vibration toggle from the saved 0, so
        // it shows off.
        Click("Canvas/Btn_levelModel");
        Click("Canvas/Btn_option");
        Assert.False(Scenes.Get<Toggle>(Find("Canvas/OptionPanel/BG/Tog_screenVibrates")).isOn);
    }

    [Fact]
    public void GiftBox_OpensFreeWhenDue_Then4hCountdown_ThenOpenByAd()
    {
        Menu();
        // The gift timestamp is in milliseconds. Moving it back by (4*3600+1)*1000 = 14,401,000 ms
        // makes the free open due, so the countdown reads 0:0:0.
        Save.playerConfigsData.adsGiftTimeStamp -= (4 * 3600 + 1) * 1000L; // 4 hours pass
        Frames(1);
        Click("Canvas/LevelModelPanel/Image_gift/Btn_openGift");
        Seconds(0.5f);
        Assert.Equal("0:0:0", Text(Gift + "Text_countDown"));
        Assert.Equal("Open", Text(Gift + "Btn_open/Tex_display"));
        Click(Gift + "Btn_open");
        Assert.True(Shown("Canvas/LuckDrawPanel") && !Shown("Canvas/OpenBoxPanel"));
        // Opening for free stamps the current time, so the saved stamp must be within 5000 ms of
        // now.
        Assert.True(DalsaDexDateUtils.GetTimeStamp13() - Saved().playerConfigsData.adsGiftTimeStamp < 5000);
        Click("Canvas/LuckDrawPanel/Btn_exit");

        Click("Canvas/LevelModelPanel/Image_gift/Btn_openGift");
        Seconds(0.5f);
        // A fresh 4-hour wait shows 4:0:0, or 3:59:5x if up to 10 seconds have passed. The next
        // open then costs an ad, shown by the green ad icon.
        Assert.Matches("^(4:0:0|3:59:5[0-9])$", Text(Gift + "Text_countDown"));
        Assert.Equal("Open", Text(Gift + "Btn_open/Tex_price"));
        Assert.Equal("ads_green", Scenes.Get<Image>(Find(Gift + "Btn_open/Ima_icon")).sprite.name);
        int videos = Videos;
        Click(Gift + "Btn_open");
        Assert.Equal(videos + 1, Videos);
        // One ad open is used, leaving adsGiftTimes at 2 in the save.
        Assert.Equal(2, Saved().playerConfigsData.adsGiftTimes);
        Assert.True(Shown("Canvas/LuckDrawPanel") && !Shown("Canvas/OpenBoxPanel"));
    }

    /// <summary>
    /// With no ad opens left, 500 coins and 3 coin opens pay 200 (500 to 300, 3 to 2). 199 coins
    /// get the coin tip. Zero coin opens shows Wait with a disabled button and no tip dot.
    /// </summary>
    [Theory]
    [InlineData(500, 3, "200 Open", "luck draw")]
    [InlineData(199, 3, "200 Open", "tip")]
    [InlineData(500, 0, "Wait", "locked")]
    public void GiftBox_NoAdOpensLeft_CoinsOpenOrTipOrWait(int _coins, int _coinOpens, string _label, string _outcome)
    {
        Menu(() => Save.GetItemsPropData(2003).number = _coins);
        Save.playerConfigsData.adsGiftTimes = 0; // today's ad opens used
        Save.playerConfigsData.coinsGiftTimes = _coinOpens;
        Frames(1);
        Assert.Equal(_outcome != "locked", Shown("Canvas/LevelModelPanel/Image_gift/tip"));
        Click("Canvas/LevelModelPanel/Image_gift/Btn_openGift");
        Seconds(0.5f);
        // The locked case shows its label in Tex_display, while the coin cases show it in
        // Tex_price.
        Assert.Equal(_label, Text(Gift + (_outcome == "locked" ? "Btn_open/Tex_display" : "Btn_open/Tex_price")));
        Assert.Equal(_outcome != "locked", Clickable(Gift + "Btn_open"));
        if (_outcome == "locked")
        {
            return;
        }
        Click(Gift + "Btn_open");
        bool paid = _outcome == "luck draw";
        // Only a paid open is checked through the read-back save. The tip case checks the live
        // Save, which must keep both the coins and the opens unchanged.
        LoadSaveXML saved = paid ? Saved() : Save;
        Assert.Equal(paid ? _coins - 200 : _coins, saved.GetItemsPropData(2003).number);
        Assert.Equal(paid ? _coinOpens - 1 : _coinOpens, saved.playerConfigsData.coinsGiftTimes);
        Assert.Equal(paid, Shown("Canvas/LuckDrawPanel"));
        Assert.Equal(!paid, Shown("Canvas/TipPanel"));
        Assert.Equal(paid ? (_coins - 200).ToString() : _coins.ToString(), Text("Canvas/Image_jinBi/Text_JinBiNum"));
    }
}

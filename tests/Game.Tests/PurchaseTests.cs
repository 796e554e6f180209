/*
 * Shop purchases for real money, the remove-ads item and the luck draw wheel are checked against
 * the store and ad test doubles. StandardPurchasingModule.testPaidProducts decides which money
 * purchases go through. The ad classes' shown counters prove that no banners or interstitials
 * appear once ads are removed. WheelStops waits for a prize light and checks the wheel's angle
 * against it, then returns that prize's config. Owned reads either the item count or the role
 * chips for the prize, which lets the grant be compared before and after.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Fb = AudienceNetwork;
using Mob = GoogleMobileAds.Api;

public class PurchaseTests : PlayerStepsTest
{
    const string PowerUps = "Canvas/ShopPanel/BG/PowerUpsScroll/Viewport/Content/";

    const string MoneyBuy = "/BtnView/Viewport/Content/Btn_moneyBuy";

    const string Wheel = "Canvas/LuckDrawPanel/LuckDrawBK";

    const string Congratulations = "Canvas/CongratulationsPanel/BG/";

    /// <summary>Into the shop's power-ups as a returning player.</summary>
    static void OpenShop()
    {
        Menu();
        Click("Canvas/Btn_shop");
        Seconds(0.5f);
    }

    /// <summary>The power-up's money button (the store asked).</summary>
    static void BuyForMoney(int _item)
    {
        Click(PowerUps + _item + MoneyBuy);
        Seconds(0.5f);
    }

    /// <summary>Waits for the wheel to stop; the prize lit must lie under the pointer (the wheel's angle in its range).</summary>
    static LuckDrawCofigData WheelStops()
    {
        Transform items = Find(Wheel + "/Items").transform;
        int lit = -1;
        Until(() => (lit = Lit(items)) >= 0, 10, "the wheel to stop");
        float half = 180f / items.childCount;
        // With n items each prize covers 2*half = 360/n degrees. The wheel's z minus lit*2*half,
        // plus half, must fall within [0, 2*half]. Wrapping twice keeps negative values in 0 to
        // 360, because C# % keeps the sign. For example, with n = 8, lit 2 needs z between 67.5
        // and 112.5.
        float angle = ((Find(Wheel).transform.eulerAngles.z - lit * 2 * half + half) % 360f + 360f) % 360f;
        Assert.InRange(angle, 0f, 2 * half);
        // Child indexes start at 0 while the config keys start at 1, so the lit index is shifted
        // by one.
        return Singleton<ReadXml>.GetInstance().m_luckDrawCofig[lit + 1];
    }

    /// <summary>The index of the prize whose win light (zhongJiangBg) is on, or -1.</summary>
    static int Lit(Transform _items)
    {
        // Uses FirstOrDefault with a default value, so the result is -1 when no prize shows an
        // active zhongJiangBg.
        return Enumerable.Range(0, _items.childCount).FirstOrDefault(i => Scenes.Children(_items.GetChild(i).gameObject).Any(c => c.name == "zhongJiangBg" && c.activeInHierarchy), -1);
    }

    /// <summary>The gift box opened for an ad: the luck draw shown, its wheel spinning.</summary>
    static void OpenGiftForAnAd()
    {
        Click("Canvas/LevelModelPanel/Image_gift/Btn_openGift");
        Seconds(0.5f);
        Click("Canvas/OpenBoxPanel/BG/Btn_open");
        Frames(1);
        Assert.True(Shown("Canvas/LuckDrawPanel"));
    }

    /// <summary>How many of the prize's item (or role chips) a save holds.</summary>
    static int Owned(LoadSaveXML _save, LuckDrawCofigData _prize)
    {
        // give_type 1 means an item count. Any other type is read as chips of the role with that
        // id.
        return _prize.give_type == 1 ? _save.GetItemsPropData(_prize.give_id).number : _save.GetRoleIsHaveData(_prize.give_id).chips;
    }

    [Fact]
    public void RemoveAds_OnlyWhenPaid_ThenNoBannersNorInterstitials()
    {
        OpenShop();
        BuyForMoney(2004);
        // Without a paid product the money button grants nothing: isHave stays 0 and no GetPanel
        // opens.
        Assert.Equal(0, Save.GetItemsPropData(2004).isHave);
        Assert.False(Shown("Canvas/GetPanel"));

        StandardPurchasingModule.testPaidProducts.Add("2004");
        BuyForMoney(2004);
        Assert.True(Shown("Canvas/GetPanel"));
        Assert.Equal(1, Saved().GetItemsPropData(2004).isHave);
        // Once owned, the remove-ads money button can no longer be clicked.
        Assert.False(Scenes.Click(PowerUps + 2004 + MoneyBuy));

        // The counters are read first, so the level and the return home must leave every banner
        // and interstitial count unchanged.
        int mobBanners = Mob.BannerView.showingCount, fbBanners = Fb.AdView.showingCount;
        int mobPages = Mob.InterstitialAd.shownCount, fbPages = Fb.InterstitialAd.shownCount;
        Click("Canvas/Btn_levelModel");
        Click(LevelContent + "1");
        Seconds(0.5f);
        Click(LevelStart + "Btn_startGame");
        InGame();
        Assert.Equal(mobBanners, Mob.BannerView.showingCount);
        Assert.Equal(fbBanners, Fb.AdView.showingCount);
        WinLevel1();
        ClickWhenReady("Canvas/EndPanel/BG_success/Btn_home");
        Until(() => Scene == "MainScene", 2, "MainScene");
        Assert.Equal(mobPages, Mob.InterstitialAd.shownCount);
        Assert.Equal(fbPages, Fb.InterstitialAd.shownCount);
    }

    [Fact]
    public void MoneyPurchase_UnpaidGivesNothing_TestPaidGivesItsItem()
    {
        OpenShop();
        BuyForMoney(2003);
        Assert.Equal(500, Save.GetItemsPropData(2003).number);
        Assert.False(Shown("Canvas/GetPanel"));
        Assert.Equal("500", Text("Canvas/Image_jinBi/Text_JinBiNum"));

        StandardPurchasingModule.testPaidProducts.Add("2003");
        BuyForMoney(2003);
        Assert.True(Shown("Canvas/GetPanel"));
        // A paid coin pack adds 1000 coins, turning 500 into 1500, both on screen and in the save.
        Assert.Equal("1500", Text("Canvas/Image_jinBi/Text_JinBiNum"));
        Assert.Equal(1500, Saved().GetItemsPropData(2003).number);
    }

    [Fact]
    public void LuckDraw_SpinsToAPrize_DoubledForAnAd()
    {
        Menu();
        OpenGiftForAnAd();
        LuckDrawCofigData prize = WheelStops();
        int before = Owned(Save, prize);
        ClickWhenReady(Congratulations + "Btn_adGet");
        Seconds(0.5f);
        Assert.False(Shown("Canvas/CongratulationsPanel"));
        // Getting the prize for an ad grants it twice, so before + 2*number is expected in memory
        // and in the save alike.
        Assert.Equal(before + 2 * prize.number, Owned(Save, prize));
        Assert.Equal(before + 2 * prize.number, Owned(Saved(), prize));
    }

    [Theory]
    [InlineData(3)]
    [InlineData(8)]
    public void LuckDraw_LandsOnThePrizeItsProbabilityPicks(int id)
    {
        Menu();
        // only this prize can be drawn
        foreach (LuckDrawCofigData data in Singleton<ReadXml>.GetInstance().m_luckDrawCofig.Values)
        {
            // Giving the chosen prize 100 and every other prize 0 makes the draw certain, so
            // WheelStops must return that id. A plain get then adds number once.
            data.probability = data.id == id ? 100 : 0;
        }
        OpenGiftForAnAd();
        LuckDrawCofigData prize = WheelStops();
        Assert.Equal(id, prize.id);
        int before = Owned(Save, prize);
        ClickWhenReady(Congratulations + "Btn_get");
        Seconds(0.5f);
        Assert.Equal(before + prize.number, Owned(Saved(), prize));
    }
}

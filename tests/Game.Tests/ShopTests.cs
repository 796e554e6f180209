/*
 * The shop's role tab and power-up tab are driven from the main menu. The tests check button
 * labels, whether buttons can be clicked, coin and item counts, and what is saved. Label reads a
 * role's text, or its price when the text is hidden, and Buy builds the path of a power-up's ad,
 * coin or money button. CloseGetPanel closes the reward panel with a tap between purchases so the
 * next click reaches the shop. The power-up test runs one ordered sequence, so each later expected
 * count depends on the purchases before it.
 */
using Xunit;

/// <summary>
/// Shop: roles (use, buy with coins, unlock with chips) and power-ups (ads, coins, money).
/// </summary>
public class ShopTests : MenuTest
{
    const string Roles = "Canvas/ShopPanel/BG/RoleScroll/Viewport/Content/RoleShopItem(Clone)/";

    const string Ups = "Canvas/ShopPanel/BG/PowerUpsScroll/Viewport/Content/";

    /// <summary>The shop open on the roles or the power-ups tab.</summary>
    static void OpenShop(bool _roles)
    {
        Click("Canvas/Btn_shop");
        Seconds(0.5f);
        if (_roles)
        {
            Click("Canvas/ShopPanel/BG/Btn_role");
            Seconds(0.5f);
        }
    }

    /// <summary>A role's button label: its text, or its price.</summary>
    static string Label(int _role)
    {
        // Text_num holds states such as Using, Use, Chips(..) or Pass\nLevel 1. When it is hidden
        // the price text is read instead, so "300" is returned for an unbought role.
        return Shown(Roles + _role + "/Text_num") ? Text(Roles + _role + "/Text_num") : Text(Roles + _role + "/Text_notBuyDis");
    }

    static string Buy(int _item, string _how) => Ups + _item + "/BtnView/Viewport/Content/Btn_" + _how + "Buy";

    /// <summary>Taps away the "you got" panel.</summary>
    static void CloseGetPanel()
    {
        Seconds(0.5f);
        Scenes.Tap();
        Seconds(0.5f);
        Assert.False(Shown("Canvas/GetPanel"));
    }

    [Fact]
    public void ShopRoles_BuyWithCoins_UnlockWithChips_UseOwned()
    {
        Menu(() =>
        {
            Pass(1, 3);
            Save.GetRoleIsHaveData(1003).chips = 10;
        }); // level 1 won, chips from the luck draw
        OpenShop(true);
        // With level 1 won, role 1002 is buyable for 300 and role 1003 shows Chips(10/10), so a
        // click unlocks it.
        Assert.Equal(("Using", "300", "Chips(10/10)"), (Label(1001), Label(1002), Label(1003)));

        Click(Roles + "1002");
        Assert.Equal("Gold Digger", Text("Canvas/GetPanel/BG/Tex_num"));
        // Buying 1002 takes 300 of the 500 coins, leaving 200. The new role becomes the one in
        // use.
        Assert.Equal("200", Text("Canvas/Image_jinBi/Text_JinBiNum"));
        Assert.Equal(("Use", "Using"), (Label(1001), Label(1002)));
        CloseGetPanel();

        Click(Roles + "1003");
        CloseGetPanel();
        Assert.Equal(("Use", "Using"), (Label(1002), Label(1003)));
        LoadSaveXML saved = Saved();
        // Unlocking 1003 spends all 10 chips and costs no coins, so the coins stay at 200 and 1003
        // becomes the role in use.
        Assert.Equal((200, 0, 1003), (saved.GetItemsPropData(2003).number, saved.GetRoleIsHaveData(1003).chips, saved.playerConfigsData.role));
        Assert.Equal((1, 1), (saved.GetRoleIsHaveData(1002).isHave, saved.GetRoleIsHaveData(1003).isHave));

        Click(Roles + "1001");
        // Switching to an owned role opens no reward panel and costs nothing.
        Assert.False(Shown("Canvas/GetPanel"));
        Assert.Equal(("Using", "Use"), (Label(1001), Label(1003)));
        Assert.Equal((1001, 200), (Saved().playerConfigsData.role, Saved().GetItemsPropData(2003).number));
    }

    /// <summary>
    /// An owned role can be used for free. Role 1002 is locked until level 1 is won, and 3 of 10
    /// chips leave 1003 locked.
    /// </summary>
    [Theory]
    [InlineData(1002, "owned", "Use", true)]
    [InlineData(1002, "level 1 not passed", "Pass\nLevel 1", false)]
    [InlineData(1003, "3 chips", "Chips(3/10)", false)]
    public void ShopRoles_ButtonFollowsOwnedPassedAndChips(int _role, string _case, string _label, bool _clickable)
    {
        Menu(() =>
        {
            Save.GetRoleIsHaveData(_role).isHave = _case == "owned" ? 1 : 0;
            Save.GetRoleIsHaveData(_role).chips = _case == "3 chips" ? 3 : 0;
        }); // no level won; the role as the case says
        OpenShop(true);
        Assert.Equal(_label, Label(_role));
        Assert.Equal(_clickable, Clickable(Roles + _role));
        if (_clickable)
        {
            Click(Roles + _role);
            Assert.Equal((_role, 500), (Saved().playerConfigsData.role, Saved().GetItemsPropData(2003).number));
        }
    }

    [Fact]
    public void ShopPowerUps_ForAnAd_ForCoins_EnergyToMax_ForMoneyUnpaidNothing()
    {
        Menu();
        OpenShop(false);
        // The shield's buttons read Free+1, 150 coins for +1, and $0.99 for +5.
        Assert.Equal(("Free+1", "150\n+1", "$0.99\n+5"), (Text(Buy(2002, "ads")), Text(Buy(2002, "jinBi")), Text(Buy(2002, "money"))));
        int videos = Videos;
        Click(Buy(2002, "ads"));
        Assert.Equal(videos + 1, Videos);
        Assert.Equal("1", Text("Canvas/GetPanel/BG/Tex_num"));
        CloseGetPanel();
        Click(Buy(2003, "ads"));
        CloseGetPanel();
        Click(Buy(2002, "jinBi"));
        CloseGetPanel();
        LoadSaveXML saved = Saved();
        // Shield 2 + 1 (ad) + 1 (coins) = 4. Coins 500 + 50 (ad) - 150 = 400. Each ad type has
        // been used once, leaving 2.
        Assert.Equal((4, 400), (saved.GetItemsPropData(2002).number, saved.GetItemsPropData(2003).number));
        Assert.Equal((2, 2), (saved.playerConfigsData.adsShieldTimes, saved.playerConfigsData.adsCoinsTimes));
        Assert.Equal("400", Text("Canvas/Image_jinBi/Text_JinBiNum"));

        Click(Buy(2001, "jinBi"));
        Seconds(0.5f);
        // Energy bought for coins fills up to 5, shown as X5 and MAX, and costs 100 (400 to 300).
        // At the maximum both of its buy buttons are disabled.
        Assert.Equal("X5", Text("Canvas/Image_power/power/Text_power_num"));
        Assert.Equal("MAX", Text("Canvas/Image_power/Tex_powerProgress"));
        Assert.Equal((5, 300), (Saved().GetItemsPropData(2001).number, Saved().GetItemsPropData(2003).number));
        Assert.False(Clickable(Buy(2001, "jinBi")) || Clickable(Buy(2001, "ads")));
        CloseGetPanel();

        Click(Buy(2002, "money"));
        Click(Buy(2003, "money"));
        Seconds(0.5f);
        // Money buttons without a paid test product grant nothing and open no panel.
        Assert.False(Shown("Canvas/GetPanel"));
        Assert.Equal((4, 300), (Saved().GetItemsPropData(2002).number, Saved().GetItemsPropData(2003).number));

        Save.GetItemsPropData(2003).number = 100; // coins spent elsewhere, below the shield's 150
        Click(Buy(2002, "jinBi"));
        Seconds(0.5f);
        // At 100 coins, below the shield's 150, the tip shows and neither the shield count nor the
        // coins change.
        Assert.Equal(("You don't have\nenough Coins!", 4, 100), (Text(Tip + "Tex_display"), Save.GetItemsPropData(2002).number, Save.GetItemsPropData(2003).number));
    }

    /// <summary>
    /// At 10 shields all three buttons are shown disabled. At 1 remove-ads only the money button
    /// is, since the other two are not both shown and disabled.
    /// </summary>
    [Theory]
    [InlineData(2002, 10, "ads;jinBi;money")]
    [InlineData(2004, 1, "money")]
    public void ShopPowerUps_ButtonsGreyAtMax(int _item, int _max, string _grey)
    {
        Menu(() => Save.GetItemsPropData(_item).number = _max); // stocked up
        OpenShop(false);
        foreach (string how in new[] { "ads", "jinBi", "money" })
        {
            Assert.Equal(_grey.Contains(how), Shown(Buy(_item, how)) && !Clickable(Buy(_item, how)));
        }
    }

    [Fact]
    public void ShopPowerUps_LastAdOfTheDayGreysTheAdButton()
    {
        Menu();
        Save.playerConfigsData.adsCoinsTimes = 1; // two coin ads watched today
        OpenShop(false);
        // With one coin ad left the ad still pays 50 (500 to 550) and then disables itself. The
        // money button stays usable.
        Click(Buy(2003, "ads"));
        Assert.Equal(550, Saved().GetItemsPropData(2003).number);
        Assert.False(Clickable(Buy(2003, "ads")));
        Assert.True(Clickable(Buy(2003, "money")));
    }
}

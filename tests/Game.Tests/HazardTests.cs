/*
 * Tests the hazards that kill the hero on levels 2 and 3, where a hit shows KaPow and then the
 * revive view. PlayMap builds small rows of cell ids to check thorns near a bounce pad, a
 * walled-in monster and side-by-side gas boxes. It also tests the shield: turned on by its button
 * or a double tap, lasting 30 seconds and not spent when none are left or one is already on. A
 * role that starts with a shield sends the hero back to its last safe place after a hit.
 */
using Xunit;

public class HazardTests : LevelTest
{
    /// <summary>
    /// Object shown when a shielded hero is hit, checked in the free shield test.
    /// </summary>
    const string Pow = "Map/1111(Clone)/Pow";

    const string ShieldButton = "Canvas/BG_daoJuLan/Image_huDun";

    const string ShieldProgress = "Canvas/List_daoJu/BG_shieldProgress";

    [Theory]
    [InlineData(2, "right,up")]       // electric wall 500201
    [InlineData(2, "up")]             // follower 5020 comes along the row
    [InlineData(3, "up")]             // thorn wall 5003 shoots its thorns
    [InlineData(3, "left")]           // gas box 5019 grows
    [InlineData(3, "right")]          // cannon 5011 and its bullet
    [InlineData(3, "down,left")]      // monster 5014 in its column
    [InlineData(3, "down,right,up")]  // monster 5013 in its row
    public void Deadly_KillsHero_KaPowThenReviveView(int _level, string _route)
    {
        // Each swipe gets half a second to show KaPow, and once seen the hit stays recorded.
        PlayLevel(_level);
        bool hit = false;
        foreach (string dir in _route.Split(','))
        {
            Scenes.Swipe(dir);
            hit = hit || ShownWithin(KaPow, 0.5f);
        }
        // Slower hazards get up to 6 more seconds after the last swipe.
        Assert.True(hit || ShownWithin(KaPow, 6), "no KaPow");
        Assert.False(Shown("Canvas/EndPanel"));
        Until(() => Shown(Revive + "Btn_adsFuHuo"), 2, "revive view");
        // The revive view comes only after KaPow, and KaPow is gone by then.
        Assert.False(Shown(KaPow));
    }

    [Fact]
    public void ThornWall_ThornTowardABouncePadIsTakenBack()
    {
        // Each string is one map row of comma-separated cell ids, with 1000 as the hero.
        PlayMap("0,0,0,0,0,0",
                "0,0,0,5000,0,0",
                "0,1000,5000,5016,5005,0",
                "0,0,0,0,0,0");
        Route("right");
        Assert.Equal((1, 3), HeroCell());
        Seconds(1);
        // After one second no active 5021 clone remains under Map.
        Assert.DoesNotContain(Scenes.Children(Find("Map")), g => g.name == "5021(Clone)" && g.activeSelf);
        Assert.False(Configs.isPlayerDie);
    }

    [Fact]
    public void Monster_WalledInOnBothSides_StaysAndTheLevelGoesOn()
    {
        PlayMap("0,0,0,0,0",
                "0,1000,5000,5000,0",
                "0,0,0,0,0",
                "0,0,5013,0,0",
                "0,0,0,0,0");
        // Gives the monster three seconds to try to move before the hero does.
        Seconds(3);
        Route("right");
        Assert.Equal((1, 3), HeroCell());
        // The monster's x must still be 11, compared to 3 decimal places.
        Assert.Equal(11f, Find("Map/5013(Clone)").transform.position.x, 3);
    }

    [Fact]
    public void GasBoxes_SideBySide_OneShrinkingKeepsTheOther()
    {
        PlayMap("0,0,0,0,0,0,0,0",
                "0,1000,5000,5000,5000,5019,5019,0",
                "0,0,0,0,0,0,0,0");
        // Find returns the first 5019 clone, and the wait below follows that box.
        Obs_bianDa box = Find("Map/5019(Clone)").GetComponent<Obs_bianDa>();
        Until(() => box.isAttack, 5, "gas grown");
        // Waits for one full grow and shrink before the hero moves.
        Until(() => !box.isAttack, 3, "gas shrunk");
        Route("right");
        Assert.Equal((1, 4), HeroCell());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Shield_ButtonOrDoubleTapUsesOneForThirtySeconds(bool _doubleTap)
    {
        PlayLevel(1);
        if (_doubleTap)
        {
            Scenes.Tap();
            Scenes.Tap();
        }
        else
        {
            Click(ShieldButton);
        }
        // One frame is enough for the shield to turn on.
        Frames(1);
        Assert.True(Configs.isHuDun);
        Assert.True(Shown(ShieldProgress));
        Assert.Equal("1", Text("Canvas/BG_daoJuLan/Text_huDunNum"));
        // The spent shield is written at once, so a fresh load of the saves already shows 1 left.
        Assert.Equal(1, Saved().GetItemsPropData(2002).number);
        // At 29.5 seconds the shield is still on; one second later, past 30, it is off.
        Seconds(29.5f);
        Assert.True(Shown(ShieldProgress));
        Seconds(1);
        Assert.False(Shown(ShieldProgress));
        Assert.False(Configs.isHuDun);
    }

    /// <summary>
    /// The button is pressed twice, half a second apart.
    /// </summary>
    [Theory]
    [InlineData(0, 0)]  // none left: nothing happens
    [InlineData(2, 1)]  // already shielded: the second press spends nothing
    public void Shield_NotSpentWhenNoneLeftOrAlreadyOn(int _shields, int _left)
    {
        PlayLevel(1, _save => _save.GetItemsPropData(2002).number = _shields); // shields set up
        Click(ShieldButton);
        Seconds(0.5f);
        Click(ShieldButton);
        Frames(1);
        // The shield is on only if there was one to spend.
        Assert.Equal(_shields > 0, Configs.isHuDun);
        Assert.Equal(_left, Save.GetItemsPropData(2002).number);
    }

    [Fact]
    public void Shield_FreeShieldRoleStartsShielded_HitRevivesAtLastSafePlace()
    {
        PlayLevel(3, _save => _save.playerConfigsData.role = 1003); // a role bought with chips, set up
        Assert.True(Configs.isHuDun);
        Assert.True(Shown("Canvas/List_daoJu/BG_shield"));
        // The role's free shield leaves the saved count at 2.
        Assert.Equal(2, Save.GetItemsPropData(2002).number);
        Scenes.Swipe("right");
        Assert.True(ShownWithin(Pow, 4), "no Pow");
        // The hit is seen with the hero at (6, 11); two seconds later it is back on (6, 6), alive,
        // with the shield used up.
        Assert.Equal((6, 11), HeroCell());
        Seconds(2);
        Assert.Equal((6, 6), HeroCell());
        Assert.False(Configs.isPlayerDie);
        Assert.False(Shown("Canvas/EndPanel"));
        Assert.False(Shown("Canvas/List_daoJu/BG_shield"));
        Route("down");
        // The level goes on: a swipe down from (6, 6) ends on (10, 6).
        Assert.Equal((10, 6), HeroCell());
    }
}

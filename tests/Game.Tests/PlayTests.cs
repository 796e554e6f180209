/*
 * Level tests start a game and drive the hero by swipes, keys and taps, then check where it ends
 * up and what the HUD and end panels show. LevelTest holds the shared helpers. HeroCell turns the
 * hero's world position into a (row, col) grid cell. PlayLevel with a set-up writes changed save
 * data before the level starts, and PlayMap swaps level 4's map for custom rows. ShownWithin waits
 * frame by frame for an object to appear, and DieOnLevel2 reaches the revive view. Tests then
 * compare HeroCell and the UI text with the results each level layout should give.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Helpers shared by the level tests (play, hazards, end panel).
/// </summary>
public abstract class LevelTest : GameTest
{
    /// <summary>
    /// Path of the KaPow object under map tile 1111's clone.
    /// </summary>
    protected const string KaPow = "Map/1111(Clone)/KaPow";

    protected const string Revive = "Canvas/EndPanel/BG_fuHuo/";

    protected const string Lose = "Canvas/EndPanel/BG_jieSuan/";

    protected const string Win = "Canvas/EndPanel/BG_success/";

    /// <summary>The hero's cell as (row, col) of the level's itemList.</summary>
    protected static (int, int) HeroCell()
    {
        Vector3 pos = Configs.player_gameObject.transform.position;
        // Row is y_change_num - 9 - y, because y grows upward while rows grow downward, and column
        // is x - 9, both rounded. For example, x = 14.0 gives column 5.
        return ((int)Math.Round(Configs.y_change_num - 9 - pos.y), (int)Math.Round(pos.x) - 9);
    }

    /// <summary>Like PlayLevel, with the save set up first where a player cannot reach it quickly.</summary>
    protected static void PlayLevel(int _level, Action<LoadSaveXML> _setUp)
    {
        StartGame();
        // The set-up edits Save, and all three save files are written before the level begins so
        // they hold the changed values.
        _setUp(Save);
        Save.PlayerConfigsXml(LoadSaveXML.OperationXMLType.SAVE);
        Save.ItemsPropDataXml(LoadSaveXML.OperationXMLType.SAVE);
        Save.LevelStarDataXml(LoadSaveXML.OperationXMLType.SAVE);
        PlayLevel(_level);
    }

    /// <summary>Plays level 4 on the map of the given rows (tile codes, comma-separated) in place of its own.</summary>
    protected static void PlayMap(params string[] _rows)
    {
        // Each row string is split on commas and parsed with int.Parse, so every cell must be a
        // whole number. The rows replace level 4's itemList before it is played.
        PlayLevel(4, _save => Singleton<ReadXml>.GetInstance().m_LevelMapDataInfo[4].itemList = Array.ConvertAll(_rows, r => Array.ConvertAll(r.Split(','), int.Parse)));
    }

    /// <summary>Steps frames until the object is shown (at most the given seconds); true if it was.</summary>
    protected static bool ShownWithin(string _path, float _seconds)
    {
        // At most _seconds*60 steps (for example 0.5 s gives 30), ending early as soon as the
        // object is shown.
        for (int i = 0; i < _seconds * 60 && !Shown(_path); i++)
        {
            Engine.Step();
        }
        return Shown(_path);
    }

    /// <summary>Level 2: right then up into the electric wall; waits for the revive view.</summary>
    protected static void DieOnLevel2()
    {
        Route("right,up");
        Until(() => Shown(Revive + "Btn_adsFuHuo"), 3, "revive view");
        Seconds(0.5f);
    }
}

public class PlayTests : LevelTest
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Play_SlidesUntilStoppedCountsPickUpsAndWinsAtGoal(bool _keys)
    {
        PlayLevel(1);
        // The same route is tried once by keys and once by swipes. The hero slides right to (1,5)
        // and then down to (3,5), and both must give the same cells.
        foreach (var (dir, key, cell) in new[] { ("right", KeyCode.D, (1, 5)), ("down", KeyCode.S, (3, 5)) })
        {
            if (_keys) Scenes.Key(key); else Scenes.Swipe(dir);
            Seconds(1);
            Assert.Equal(cell, HeroCell());
        }
        // By (3,5) a second pick-up is lit but not the third. The third comes with the final slide
        // left onto the goal, which makes 3 of 3 points.
        Assert.True(Shown("Canvas/BG_star/Star_2/item"));
        Assert.False(Shown("Canvas/BG_star/Star_3/item"));
        if (_keys) Scenes.Key(KeyCode.A); else Scenes.Swipe("left");
        Seconds(1);
        Assert.Equal((3, 3), (Configs.currentPointNum, Configs.levelAllPointNum));
        Assert.True(Shown("Canvas/BG_star/Star_3/item"));
        // The coin counter text carries a leading space, which is why the expected value is " 1".
        Assert.Equal(" 1", Text("Canvas/Image_jinBi/Text_JinBiNum"));
        Assert.Equal("Level - 1\nYou Win", Text(Win + "Text_title"));
    }

    [Theory]
    [InlineData("right", 3, 11)]        // over the speed pad 5012 at (3,7)
    [InlineData("right,down", 12, 11)]  // bounce pads 5016, 5017, 5015, 5018
    [InlineData("right,down,left", 8, 4)] // teleport (12,4) -> (8,9), then on to the goal
    [InlineData("down", 3, 2)]          // on the moving wall 5023, carried left
    [InlineData("left", 1, 2)]          // beside the moving wall 5024, carried up
    public void Movers_HeroEndsWhereTheRuleSays(string _route, int _row, int _col)
    {
        PlayLevel(2);
        Route(_route);
        Seconds(1.5f);
        Assert.Equal((_row, _col), HeroCell());
    }

    [Fact]
    public void Teleport_PortalsInOneRow_HeroComesOutOfThePartner()
    {
        PlayMap("0,0,0,0,0,0,0,0",
                "0,1000,5000,53010101,0,53010101,5000,0",
                "0,0,0,0,0,0,0,0");
        // The hero enters the portal at column 3 and must leave from its partner at column 5,
        // coming to rest at (1,6).
        Route("right");
        Assert.Equal((1, 6), HeroCell());
    }

    [Theory]
    [InlineData(1001, " 1")]
    [InlineData(1002, " 2")]
    public void Magnet_RoleWithMagnetPullsCoinFromTwoUnits_GearsBobAndGo(int _role, string _coins)
    {
        PlayLevel(1, _save => _save.playerConfigsData.role = _role); // a bought role, set up
        // Only role 1002 shows the magnet icon. With it, the same route collects 2 coins instead
        // of 1, because coins within two units are pulled in.
        Assert.Equal(_role == 1002, Shown("Canvas/List_daoJu/BG_magnet"));
        Assert.Equal(3, Scenes.Children(Find("Map/Points")).Count);
        // The gear's item sits between 0.05 and 0.3 above its base, which shows it bobbing. After
        // the route, no points or YZ children remain.
        Assert.InRange(Find("Map/Points/4001(Clone)/item").transform.localPosition.y, 0.05f, 0.3f);
        Route("right,down,left");
        Assert.Equal(_coins, Text("Canvas/Image_jinBi/Text_JinBiNum"));
        Assert.Empty(Scenes.Children(Find("Map/Points")));
        Assert.Empty(Scenes.Children(Find("Map/YZ")));
    }

    [Fact]
    public void Magnifier_AfterAdZoomsOutAndBack()
    {
        PlayLevel(1);
        Camera camera = Camera.main;
        float size = camera.orthographicSize;
        int videos = Videos;
        Click("Canvas/BG_daoJuLanfdj/Ima_fdj");
        Seconds(1);
        Assert.Equal(videos + 1, Videos);
        // After the ad the camera's orthographic size doubles, and it returns to the original once
        // the magnifier is clicked again.
        Assert.Equal(size * 2, camera.orthographicSize, 3);
        float x = camera.transform.position.x;
        // A 30-pixel drag to the left pans the camera 0.5 units right. The two Stationary frames
        // let the pan settle before it is measured.
        foreach (var (phase, dx) in new[] { (TouchPhase.Began, 0f), (TouchPhase.Moved, -30f), (TouchPhase.Stationary, 0f), (TouchPhase.Stationary, 0f) })
        {
            Input.SetTouches(new Touch { phase = phase, deltaPosition = new Vector2(dx, 0) });
            Frames(1);
        }
        Assert.Equal(x + 0.5f, camera.transform.position.x, 3);
        Route("right");
        // While zoomed out the hero does not move. Once zoomed back in, the same swipe moves it to
        // (1,5).
        Assert.Equal((1, 1), HeroCell());
        Click("Canvas/BG_daoJuLanfdj/Ima_fdj");
        Seconds(1);
        Assert.Equal(size, camera.orthographicSize, 3);
        Route("right");
        Assert.Equal((1, 5), HeroCell());
    }

    [Fact]
    public void Pause_StopsGameSavesTogglesResumesAndGoesToMain()
    {
        PlayLevel(3, _save => _save.playerConfigsData.isPlayVibrates = 0); // vibration turned off in the options
        Click("Canvas/Btn_pause");
        Assert.Equal("Pause\nLevel - 3", Text("Canvas/PausePanel/BG/Text_title"));
        Assert.False(Scenes.Get<UnityEngine.UI.Toggle>(Find("Canvas/PausePanel/BG/Tog_screenVibrates")).isOn);
        Vector3 monster = Find("Map/5013(Clone)").transform.position;
        // While paused, the monster stays where it was and the hero stays at (6,6) despite the
        // swipe. After resuming, the same swipe slides it to (10,6) and the monster moves again.
        Route("down");
        Seconds(2);
        Assert.Equal(monster, Find("Map/5013(Clone)").transform.position);
        Assert.Equal((6, 6), HeroCell());
        Assert.True(Scenes.SetToggle("Canvas/PausePanel/BG/Tog_soundEffect", false), Scenes.Why);
        Assert.True(Scenes.SetToggle("Canvas/PausePanel/BG/Tog_screenVibrates", true), Scenes.Why);
        PlayerConfigsData saved = Saved().playerConfigsData;
        // Pause toggles are saved right away, with sound off and vibration on written as (0, 1).
        Assert.Equal((0, 1), (saved.isPlaySound, saved.isPlayVibrates));
        Click("Canvas/PausePanel/BG/Btn_exit");
        Assert.False(Shown("Canvas/PausePanel"));
        Route("down");
        Assert.Equal((10, 6), HeroCell());
        Assert.NotEqual(monster, Find("Map/5013(Clone)").transform.position);
        Click("Canvas/Btn_pause");
        Click("Canvas/PausePanel/BG/Btn_returnMain");
        Until(() => Scene == "MainScene", 2, "MainScene");
    }

    [Fact]
    public void CountDown_ResumeFromPauseShowsThreeTwoOneThenHeroMoves()
    {
        PlayLevel(1);
        Click("Canvas/Btn_pause");
        Click("Canvas/PausePanel/BG/Btn_returnGame");
        Assert.False(Shown("Canvas/PausePanel"));
        Assert.True(Shown("Canvas/CountDownPanel"));
        Scenes.Swipe("right");
        List<string> shown = new List<string>();
        // Records each new countdown text for up to 240 frames, while Configs.isPause stays true.
        // The first three must be 3, 2, 1, and the swipe made during them must not move the hero.
        for (int i = 0; i < 4 * 60 && Configs.isPause; i++)
        {
            Frames(1);
            string text = Text("Canvas/CountDownPanel/BG_countDown/Text_countDownNum");
            if (Configs.isPause && (shown.Count == 0 || shown[shown.Count - 1] != text)) shown.Add(text);
        }
        Assert.Equal(new[] { "3", "2", "1" }, shown.GetRange(0, 3));
        Assert.Equal((1, 1), HeroCell());
        Seconds(0.5f);
        Assert.False(Shown("Canvas/CountDownPanel"));
        Route("right");
        Assert.Equal((1, 5), HeroCell());
    }

    [Theory]
    [InlineData(3, true)]
    [InlineData(4, false)]
    public void NewPlayer_LevelsOneToThreeShowPanelTapCloses(int _level, bool _shown)
    {
        ToMain(_level);
        Click(LevelContent + _level);
        Seconds(0.5f);
        Click(LevelStart + "Btn_startGame");
        Until(() => Scene == "GameScene" && Find("Canvas") != null, 5, "GameScene");
        Seconds(0.5f);
        Assert.Equal(_shown, Shown("Canvas/NewPlayerPanel"));
        Assert.Equal(1, Saved().playerConfigsData.isNew);
        Scenes.Tap();
        Seconds(0.5f);
        Assert.False(Shown("Canvas/NewPlayerPanel"));
    }

    [Fact]
    public void Fps_RedZeroFirstThenSixtyOverTwoSeconds()
    {
        PlayLevel(1);
        // The first FPS label is 0 in red, and after 1.5 seconds of stepping it reads 60 in green.
        Assert.Equal("FPS: 0", GUI.lastText);
        Assert.Equal(new Color(1, 0, 0), GUI.lastStyle.normal.textColor);
        Seconds(1.5f);
        Assert.Equal("FPS: 60", GUI.lastText);
        Assert.Equal(new Color(0, 1, 0), GUI.lastStyle.normal.textColor);
    }
}

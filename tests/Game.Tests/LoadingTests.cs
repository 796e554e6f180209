/*
 * Tests the loading scene. It reads the level and role configs, creates the four save files, sets
 * 500 coins, starts the SDKs and shows the wandering map, and Escape opens the exit panel. The map
 * test finds which of the three load maps was built, counts heroes and walls against it, then
 * follows each hero for 300 frames and checks that every stop lies on a whole cell with a wall
 * next in the direction it slid. The exit panel's No closes it, and its Yes asks the application
 * to quit.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Loading screen (LoadUICtrl), its wandering map (LoadMapCtrl, LoadPlayerCtrl) and the exit panel.
/// </summary>
public class LoadingTests : GameTest
{
    /// <summary>
    /// Save files the loading scene must create in persistentDataPath.
    /// </summary>
    static readonly string[] saveFiles = { "PlayerConfigs.dat", "LevelStarData.dat", "RoleIsHaveData.dat", "ItemsPropData.dat" };

    [Fact]
    public void LoadingScreen_ReadsConfigsCreatesSavesShowsStart_StartGoesToMain_EscapeOpensExit()
    {
        // Each test starts with an empty temporary save folder.
        Assert.Empty(Directory.GetFiles(dataPath));
        StartGame();

        Assert.Equal(15, Singleton<ReadXml>.GetInstance().m_LevelMapDataInfo.Count);
        Assert.Equal(4, Singleton<ReadXml>.GetInstance().m_roleShop.Count);
        foreach (string file in saveFiles)
        {
            string text = File.ReadAllText(Path.Combine(dataPath, file));
            // No "<" appears, so no save file is written as readable XML markup.
            Assert.DoesNotContain("<", text);
        }
        Assert.Equal(500, Save.GetItemsPropData(2003).number);
        Assert.True(SdksManager.isInit);
        Assert.True(Shown("MapList"));

        Scenes.Key(KeyCode.Escape);
        Assert.True(Shown("Canvas/ExitGamePanel"));

        // START still works while the exit panel is open.
        Click("Canvas/Btn_start");
        Frames(1);
        Assert.Equal("MainScene", Scene);
        Assert.True(SdksManager.instance != null && PurchaseManager.Instance != null);
    }

    [Fact]
    public void LoadingMap_BuildsOneLoadMap_HeroesSlideUntilAWall()
    {
        StartGame();
        int[][] map = Configs.mapArray;
        // Single requires exactly one of the load maps 100001 to 100003 to match the built map.
        int id = Enumerable.Range(100001, 3).Single(k => SameMap(Singleton<ReadXml>.GetInstance().m_loadMap[k].itemList, map));
        int[][] source = Singleton<ReadXml>.GetInstance().m_loadMap[id].itemList;
        GameObject mapList = Find("MapList");
        var heroes = Scenes.Under(mapList).Select(Scenes.Get<LoadPlayerCtrl>).Where(h => h != null).ToArray();
        // One LoadPlayerCtrl for each 1000 cell of the source map.
        Assert.Equal(source.Sum(r => r.Count(v => v == 1000)), heroes.Length);
        // Both 0 cells and 5001 cells become walls.
        Assert.Equal(source.Sum(r => r.Count(v => v == 0 || v == 5001)), Scenes.Under(mapList).Count(o => Scenes.Get<Obs_wall>(o) != null));

        // Each hero, once it stops after a slide, stands on a free cell with a wall next in its direction.
        var last = heroes.Select(h => h.transform.position).ToArray();
        var dir = new Vector3[heroes.Length];
        int stops = 0;
        // 300 frames; Until counts 60 frames a second, so about 5 seconds.
        for (int f = 0; f < 300; f++)
        {
            Frames(1);
            for (int i = 0; i < heroes.Length; i++)
            {
                Vector3 pos = heroes[i].transform.position;
                Vector3 delta = pos - last[i];
                last[i] = pos;
                if (delta.magnitude > 0.0001f)
                {
                    // Rounding to 4 places keeps float noise from giving a sign to an axis the
                    // hero is not moving on.
                    dir[i] = new Vector3(Math.Sign(Math.Round(delta.x, 4)), Math.Sign(Math.Round(delta.y, 4)), 0);
                    continue;
                }
                // A hero that stands still with no recorded direction either has not moved yet or
                // its stop was already counted.
                if (dir[i] == Vector3.zero)
                {
                    continue;
                }
                // Rows grow downward while y grows upward: with y_change_num 10 and y 7, the row
                // is 3.
                int row = (int)Math.Round(Configs.y_change_num - pos.y);
                int col = (int)Math.Round(pos.x);
                // The hero must stop exactly on the cell's position.
                Assert.Equal(new Vector3(col, Configs.y_change_num - row, 0), pos);
                Assert.NotEqual(5001, map[row][col]);
                // The next cell is row minus dir.y: sliding up (dir.y = 1) checks the row above.
                Assert.Equal(5001, map[row - (int)dir[i].y][col + (int)dir[i].x]);
                // Clears the direction so each stop is counted once.
                dir[i] = Vector3.zero;
                stops++;
            }
        }
        Assert.True(stops >= heroes.Length, "heroes stopped " + stops + " times");
    }

    [Fact]
    public void ExitPanel_NoCloses_YesQuits()
    {
        StartGame();
        Scenes.Key(KeyCode.Escape);
        Seconds(0.5f);
        Click("Canvas/ExitGamePanel/BG/Btn_no");
        Seconds(0.5f);
        Assert.False(Shown("Canvas/ExitGamePanel"));
        Assert.False(Application.quitRequested);

        Scenes.Key(KeyCode.Escape);
        Seconds(0.5f);
        Click("Canvas/ExitGamePanel/BG/Btn_yes");
        Assert.True(Application.quitRequested);
    }

    /// <summary>The built map is the load map with its random stones (0) made walls.</summary>
    static bool SameMap(int[][] _source, int[][] _built)
    {
        // Zip pairs the rows by index; each source row has its 0 cells turned into 5001, and
        // SequenceEqual also checks the row lengths.
        return _source.Length == _built.Length && _source.Zip(_built).All(r => r.First.Select(v => v == 0 ? 5001 : v).SequenceEqual(r.Second));
    }
}

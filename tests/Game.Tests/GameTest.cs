using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine, fresh singletons and SDK stand-ins, a fresh save folder, the start's scenes.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath;

    protected GameTest()
    {
        Engine.Reset();
        ResetStatics(typeof(BaseConfigs).Assembly);
        iTween.tweens.Clear();
        GoogleMobileAds.Api.MobileAds.testNoFill = false;
        AudienceNetwork.AdSettings.testNoFill = false;
        UnityEngine.Purchasing.StandardPurchasingModule.testPaidProducts.Clear();
        Facebook.Unity.FB.loggedEvents.Clear();
        dataPath = Path.Combine(Path.GetTempPath(), "maze-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        // Set before Scenes.Install, so every path taken from here on lands in this test's own
        // folder.
        Application.persistentDataPath = dataPath;
        Scenes.Install();
    }

    public void Dispose()
    {
        Engine.Reset();
        // A file still held open leaves the folder behind instead of failing the test.
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }

    /// <summary>Sets every static field of the game's types (and of their Singleton/MonoSingleton bases) to its default.</summary>
    static void ResetStatics(Assembly assembly)
    {
        // Open generic types cannot have fields set; their closed forms are added from the base
        // chains of the types in this assembly.
        var types = assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToList();
        foreach (var t in types.ToList())
        {
            for (var b = t.BaseType; b != null; b = b.BaseType)
            {
                if (b.IsGenericType && b.Assembly == assembly)
                {
                    types.Add(b);
                }
            }
        }
        foreach (var t in types.Distinct())
        {
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Constants cannot be set, and readonly statics keep the values they were built
                // with.
                if (!f.IsLiteral && !f.IsInitOnly)
                {
                    // Value types get their zero value (0, false); references become null.
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
            }
        }
    }

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static GameObject Find(string path) => Scenes.Find(path);

    protected static bool Shown(string path)
    {
        var obj = Scenes.Find(path);
        return obj != null && obj.activeInHierarchy;
    }

    protected static string Text(string path) => Scenes.TextOf(path);

    protected static void Frames(int n) => Scenes.Frames(n);

    protected static void Seconds(float s) => Scenes.Seconds(s);

    /// <summary>Clicks a button, failing the test when it cannot be clicked.</summary>
    protected static void Click(string path) => Assert.True(Scenes.Click(path), Scenes.Why);

    /// <summary>Runs frames until the condition holds (at most the given seconds), failing the test otherwise.</summary>
    protected static void Until(Func<bool> condition, float seconds = 10, string what = "condition")
    {
        // Counts frames, not time: 5 seconds allows up to 300 Steps; the condition is checked once
        // more after the last.
        for (int i = 0; i < seconds * 60 && !condition(); i++)
        {
            Engine.Step();
        }
        Assert.True(condition(), "timed out waiting for " + what);
    }

    protected static LoadSaveXML Save => Singleton<LoadSaveXML>.GetInstance();

    protected static BaseConfigs Configs => Singleton<BaseConfigs>.GetInstance();

    /// <summary>LoadScene until START is shown.</summary>
    protected static void StartGame()
    {
        Scenes.Load("LoadScene");
        Until(() => Shown("Canvas/Btn_start"), 5, "START");
    }

    /// <summary>Into MainScene as a returning player (past the first-run guide); the set-up runs on the loaded saves before START.</summary>
    protected static void Menu(Action setUp = null)
    {
        StartGame();
        // 1 skips the first-run guide; it is set only once START shows, so it lands on the loaded
        // saves.
        Save.playerConfigsData.isNew = 1;
        setUp?.Invoke();
        Click("Canvas/Btn_start");
        Until(() => Scene == "MainScene" && Shown("Canvas/LevelModelPanel"), 5, "MainScene");
        Seconds(1);
    }

    /// <summary>A fresh load of the save files, as the next start of the game reads them.</summary>
    protected static LoadSaveXML Saved()
    {
        // A new instance, not the singleton, so it sees only what was written to the save files.
        LoadSaveXML load = new LoadSaveXML();
        load.LoadAllXMLData();
        Assert.True(load.isLoaded);
        return load;
    }

    /// <summary>Rewarded videos shown so far, both networks.</summary>
    protected static int Videos => GoogleMobileAds.Api.RewardBasedVideoAd.shownCount + AudienceNetwork.RewardedVideoAd.shownCount;

    /// <summary>Swipes the comma-separated directions, a second apart.</summary>
    protected static void Route(string route)
    {
        foreach (string dir in route.Split(','))
        {
            Scenes.Swipe(dir);
            Seconds(1);
        }
    }

    /// <summary>Clicks a button as soon as it can be clicked.</summary>
    protected static void ClickWhenReady(string path, float seconds = 5)
    {
        // One try per frame, up to seconds × 60 frames; the last refusal reason fails the test.
        for (int i = 0; i < seconds * 60; i++)
        {
            if (Scenes.Click(path))
            {
                return;
            }
            Frames(1);
        }
        Assert.Fail(Scenes.Why);
    }

    /// <summary>From the loading screen into MainScene.</summary>
    protected static void ToMain(int newLevel = 1)
    {
        StartGame();
        // Only ever raises the newest open level: a save already at 5 stays at 5 for ToMain(2).
        if (Save.playerConfigsData.newLevel < newLevel)
        {
            Save.playerConfigsData.newLevel = newLevel;
        }
        Click("Canvas/Btn_start");
        Until(() => Scene == "MainScene" && Shown("Canvas/LevelModelPanel"), 5, "MainScene");
        Seconds(1);
    }

    protected const string LevelContent = "Canvas/LevelModelPanel/LevelView/LevelScroll/Viewport/Content/";

    protected const string LevelStart = "Canvas/LevelModelPanel/LevelStartPanel/BG/";

    /// <summary>From the level select into the GameScene of a level that is open (new level raised first when needed).</summary>
    protected static void PlayLevel(int level)
    {
        ToMain(level);
        Click(LevelContent + level);
        Seconds(0.5f);
        Click(LevelStart + "Btn_startGame");
        InGame();
    }

    /// <summary>Waits for the GameScene and closes the new-player tip.</summary>
    protected static void InGame()
    {
        Until(() => Scene == "GameScene" && Find("Canvas") != null, 5, "GameScene");
        Seconds(0.5f);
        if (Shown("Canvas/NewPlayerPanel"))
        {
            Scenes.Tap();
            Seconds(0.5f);
        }
    }
}

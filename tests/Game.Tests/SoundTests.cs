/*
 * These tests drive the game through UI clicks and timed waits, then inspect pooled sound and
 * effect objects under the AudioSourceList and EffectList roots. Pooled collects a root's children
 * by clone name. The first test checks that a click sound goes inactive after playing, is reused
 * on the next click, and that a second copy is made while the first is busy. The others check that
 * a pickup starts its particle effect and money sound, and that with sound off only the bgm
 * exists, at volume zero, even after a scene change.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : PlayerStepsTest
{
    /// <summary>The pooled objects of that name under a root (AudioSourceList, EffectList).</summary>
    static List<GameObject> Pooled(string _root, string _name)
    {
        GameObject root = Find(_root);
        // A missing root gives an empty list rather than null, so callers' Single and NotEmpty
        // checks fail as assertions.
        return root == null ? new List<GameObject>() : Scenes.Children(root).Where(g => g.name == _name).ToList();
    }

    static AudioSource Source(GameObject _gObj) => Scenes.Get<AudioSource>(_gObj);

    [Fact]
    public void SoundPool_ObjectReusedAfterRecovery_NewOneWhileBusy()
    {
        ToMain();
        Click(LevelContent + "1");
        GameObject click = Pooled("AudioSourceList", "ClickBtn(Clone)").Single();
        Assert.True(click.activeSelf && Source(click).isPlaying);
        // After 1.1 seconds the click sound has ended and its object has been returned to the pool
        // as inactive.
        Seconds(1.1f);
        Assert.False(click.activeSelf);
        Click(LevelStart + "Btn_exit");
        // Assert.Same proves the pool handed back the very same instance instead of cloning a new
        // one.
        Assert.Same(click, Pooled("AudioSourceList", "ClickBtn(Clone)").Single());
        Assert.True(click.activeSelf);
        // Only half a second passes, so the first click sound is still active and the pool must
        // add a second one.
        Seconds(0.5f);
        Click(LevelContent + "1");
        Assert.Equal(2, Pooled("AudioSourceList", "ClickBtn(Clone)").Count(g => g.activeSelf));
    }

    [Fact]
    public void PickUps_PlayEffectAndSound()
    {
        PlayLevel(1);
        Scenes.Swipe("right");
        Seconds(1);
        List<GameObject> effects = Pooled("EffectList", "MagicNovaYellow_point(Clone)");
        Assert.NotEmpty(effects);
        Assert.All(effects, e => Assert.True(e.GetComponentInChildren<ParticleSystem>().isPlaying));
        Assert.NotEmpty(Pooled("AudioSourceList", "Sound_money(Clone)"));
    }

    [Fact]
    public void Muted_OnlyTheBgmPlays_AtVolumeZero()
    {
        PlayLevel(1);
        Click("Canvas/Btn_pause");
        Seconds(0.5f);
        Assert.True(Scenes.SetToggle("Canvas/PausePanel/BG/Tog_soundEffect", false));
        Assert.Equal(0, Saved().playerConfigsData.isPlaySound);
        GameObject bgm = Pooled("AudioSourceList", "bgm(Clone)").Single();
        Assert.Equal(0f, Source(bgm).volume);
        Click("Canvas/PausePanel/BG/Btn_returnMain");
        Until(() => Scene == "MainScene", 2, "MainScene");
        Frames(1);
        Click(LevelContent + "1");
        Frames(1);
        GameObject mainBgm = Pooled("AudioSourceList", "bgm(Clone)").Single();
        Assert.True(Source(mainBgm).isPlaying);
        Assert.Equal(0f, Source(mainBgm).volume);
        // Only bgm sits under AudioSourceList, so no click sound was pooled while muted.
        Assert.Equal(new[] { "bgm(Clone)" }, Scenes.Children(Find("AudioSourceList")).Select(g => g.name));
    }
}

/*
 * Checks the four save files: that they are created from defaults, written in encrypted form, and
 * rebuilt when one is lost. Progress collects the newest level, level 1's stars and the coins,
 * which makes a level 1 win comparable from any save. The tests win level 1 to move these values
 * away from their defaults. They then read the files directly or through Saved() to see which
 * values survive.
 */
using System.IO;
using System.Linq;
using Xunit;

public class SaveTests : PlayerStepsTest
{
    static readonly string[] files = { "PlayerConfigs.dat", "LevelStarData.dat", "RoleIsHaveData.dat", "ItemsPropData.dat" };

    /// <summary>What a win of level 1 changes: newest level, level 1 stars, coins.</summary>
    static int[] Progress(LoadSaveXML _save)
    {
        // A level 1 win turns the defaults (1, 0, 500) into (2, 3, 526).
        return new[] { _save.playerConfigsData.newLevel, _save.GetLevelStarData(1).starNum, _save.GetItemsPropData(2003).number };
    }

    [Fact]
    public void Saves_CreatedFromDefaultsOnFirstStart()
    {
        ToMain();
        foreach (string file in files)
        {
            Assert.True(File.Exists(Path.Combine(dataPath, file)), file);
        }
        Assert.Equal("X3", Text("Canvas/Image_power/power/Text_power_num"));
        Assert.Equal("500", Text("Canvas/Image_jinBi/Text_JinBiNum"));
        LoadSaveXML saved = Saved();
        Assert.Equal(new[] { 1, 1001, 1, 1, 1 }, new[] { saved.playerConfigsData.level, saved.playerConfigsData.role, saved.playerConfigsData.newLevel, saved.playerConfigsData.isPlaySound, saved.playerConfigsData.isPlayVibrates });
        Assert.Equal(new[] { 3, 2, 500, 0 }, new[] { 2001, 2002, 2003, 2004 }.Select(id => saved.GetItemsPropData(id).number));
        Assert.Equal(1, saved.GetItemsPropData(2004).isOnceBuy);
        Assert.Equal(new[] { 1, 0, 0, 0 }, new[] { 1001, 1002, 1003, 1004 }.Select(id => saved.GetRoleIsHaveData(id).isHave));
        Assert.Equal(Singleton<ReadXml>.GetInstance().m_LevelMapDataInfo.Count, saved.GetLevelStarDataHasKeyCount());
        Assert.Equal(0, saved.GetLevelStarData(1).isPass);
    }

    [Fact]
    public void SaveFiles_WrittenEncrypted_ReadBackByASaved()
    {
        PlayLevel(1);
        WinLevel1();
        Seconds(1);
        foreach (string file in files)
        {
            string text = File.ReadAllText(Path.Combine(dataPath, file));
            // No raw '<' appears in the file, while the decrypted text holds the <Gen> root, so
            // every file is stored encrypted.
            Assert.DoesNotContain("<", text);
            Assert.Contains("<Gen>", Save.Decrypt(text));
        }
        Assert.Equal(new[] { 2, 3, 526 }, Progress(Saved()));
    }

    /// <summary>
    /// Deleting one file resets only its own value: PlayerConfigs resets newLevel to 1,
    /// LevelStarData resets the stars to 0 and ItemsPropData resets the coins to 500. The two other
    /// files keep the win, and the rebuilt file is encrypted again.
    /// </summary>
    [Theory]
    [InlineData("PlayerConfigs.dat", 1, 3, 526)]
    [InlineData("LevelStarData.dat", 2, 0, 526)]
    [InlineData("ItemsPropData.dat", 2, 3, 500)]
    public void MissingSaveFile_RecreatedFromDefaults_OthersKept(string file, int newLevel, int stars, int coins)
    {
        PlayLevel(1);
        WinLevel1();
        Seconds(1);
        File.Delete(Path.Combine(dataPath, file));
        Assert.Equal(new[] { newLevel, stars, coins }, Progress(Saved()));
        Assert.DoesNotContain("<", File.ReadAllText(Path.Combine(dataPath, file)));
    }
}

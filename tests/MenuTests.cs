/*
 * Tests the menu scene: upgrade buying and prices, saving and loading through PlayerPrefs, the
 * sound and music toggles, scene changes and the butterfly spawner. Each test starts from the Play
 * base constructor, which resets the host, deletes the tests' own save file, seeds Random with 7
 * and starts the program. Steps go either straight to components found with Find or through
 * Program.Run command strings, and Wait advances game time so coroutines and key presses take
 * effect.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 1-5 and 15: the menu, saves, sound and scene changes.</summary>
public class MenuTests : Play
{
    [Fact]
    public void NewUpgradesFillNineAndBuyingALevelTakesTheOldCostAndSetsTheNext()
    {
        // Clears the run the base constructor started, so the bare Upgrades component fills its
        // nine entries on its own.
        Host.Reset();
        Upgrades upgrades = new GameObject("Upgrades").AddComponent<Upgrades>();
        Assert.Equal(9, upgrades.upgradeDatabase.Count);
        Assert.Equal("Heal Cost", upgrades.upgradeDatabase[8].upgradeName);

        // A fresh run with no save file, so every upgrade starts at level 0.
        Restart();
        UIInfo ui = Find<UIInfo>();
        upgrades = Find<Upgrades>();
        upgrades.gold = 500;
        ui.LevelupUpgrade();
        ui.LevelupUpgrade();
        Assert.Equal(2, upgrades.upgradeDatabase[0].upgradeLevel);
        // Gold after two buys of upgrade 0 at 100 and then 134: 500 - 100 - 134 = 266.
        Assert.Equal(500 - 100 - 134, upgrades.gold);
        Assert.Equal(172, upgrades.upgradeDatabase[0].upgradeCost);
    }

    [Fact]
    public void ShopShowsTheSelectedUpgradeAndBuysOnlyWithEnoughGold()
    {
        // Selects index 3 through the command path rather than a direct call.
        Program.Run("press UIInfo.SelectUpgrade 3");
        UIInfo ui = Find<UIInfo>();
        Assert.Equal("Damage Buff Level 0:", ui.upgradeNameText.text);
        Assert.StartsWith("Increases the amount of damage", ui.upgradeDescText.text);
        Assert.Equal("Cost: 100", ui.upgradeCostText.text);

        // 150 pays the 100 cost but leaves 50, which is short of the next 134, so the second press
        // must change nothing.
        Find<Upgrades>().gold = 150;
        Program.Run("press UIInfo.LevelupUpgrade");
        Assert.Equal("Damage Buff Level 1:", ui.upgradeNameText.text);
        Assert.Equal("Cost: 134", ui.upgradeCostText.text);
        Assert.Equal("Gold: 50", ui.goldText.text);
        Assert.Equal("1", ui.upgradeLevelText[3].text);

        Program.Run("press UIInfo.LevelupUpgrade");
        Assert.Equal(1, Find<Upgrades>().upgradeDatabase[3].upgradeLevel);
        Assert.Equal(50, Find<Upgrades>().gold);
    }

    [Fact]
    public void KeyRSavesGoldLevelsAndCostsAndANewRunLoadsThem()
    {
        Upgrades upgrades = Find<Upgrades>();
        upgrades.gold = 300;
        // Index 8 is Heal Cost, and its save keys are numbered from 1, hence Upgrade9Level and
        // Upgrade9Cost.
        Find<UIInfo>().SelectUpgrade(8);
        Find<UIInfo>().LevelupUpgrade();
        Host.PressKey(KeyCode.R);
        // Lets a frame run so the R key press is handled.
        Wait(0.1f);
        Assert.Equal(1, PlayerPrefs.GetInt("Upgrade9Level"));
        Assert.Equal(269, PlayerPrefs.GetInt("Upgrade9Cost"));

        // The save file survives Restart, so the new run loads gold, level and cost from it.
        Restart();
        upgrades = Find<Upgrades>();
        Assert.Equal(100, upgrades.gold);
        Assert.Equal(1, upgrades.upgradeDatabase[8].upgradeLevel);
        Assert.Equal(269, upgrades.upgradeDatabase[8].upgradeCost);
        Assert.Equal("Gold: 100", Find<UIInfo>().goldText.text);
    }

    [Fact]
    public void KeyLDeletesTheSaveWhileMemoryKeepsTheValues()
    {
        Find<Upgrades>().gold = 40;
        Find<PlayerData>().SaveData();
        // L removes the saved keys, but the gold already in memory stays at 40.
        Host.PressKey(KeyCode.L);
        Wait(0.1f);
        Assert.False(PlayerPrefs.HasKey("goldAmount"));
        Assert.Equal(40, Find<Upgrades>().gold);
    }

    [Fact]
    public void WipeDataWipesTheSaveAndTheUpgrades()
    {
        Upgrades upgrades = Find<Upgrades>();
        upgrades.gold = 250;
        Find<UIInfo>().LevelupUpgrade();
        Find<PlayerData>().SaveData();

        // Saving after the wipe and restarting shows that the zeroed gold and levels also reach
        // the file.
        Program.Run("press PlayerData.WipeData");
        Assert.Equal(0, Find<Upgrades>().gold);
        Find<PlayerData>().SaveData();
        Restart();
        Assert.Equal(0, Find<Upgrades>().gold);
        Assert.All(Find<Upgrades>().upgradeDatabase, u => Assert.Equal(0, u.upgradeLevel));
    }

    [Fact]
    public void DeleteSaveDataResetsTheUpgrades()
    {
        Upgrades upgrades = Find<Upgrades>();
        upgrades.gold = 100;
        Find<UIInfo>().LevelupUpgrade();
        // Rebuilds the list at its defaults: nine entries, with upgrade 0 back at level 0 and cost
        // 100.
        Find<UIInfo>().DeleteSaveData();
        Assert.Equal(9, upgrades.upgradeDatabase.Count);
        Assert.Equal(0, upgrades.upgradeDatabase[0].upgradeLevel);
        Assert.Equal(100, upgrades.upgradeDatabase[0].upgradeCost);
    }

    [Fact]
    public void SoundAndMusicTogglesStopTheClipsAndTheCheckboxesFollow()
    {
        UIInfo ui = Find<UIInfo>();
        AudioManager audio = Find<AudioManager>();
        AudioSource source = audio.GetComponent<AudioSource>();
        AudioClip click = new AudioClip("Click");

        // Sounds off, and the checkbox sprite is refreshed so it shows as checked.
        Program.Run("press UIInfo.ToggleSounds");
        Program.Run("press SoundCheckbox.UpdateCheckBox");
        audio.PlaySoundClip(click);
        Assert.DoesNotContain(click, source.clips);
        Assert.Equal("ClickedBox", ui.soundCheckbox.GetComponent<Image>().sprite.name);
        // A second toggle turns sounds back on.
        ui.ToggleSounds();
        audio.PlaySoundClip(click, 0.5f);
        Assert.Contains(click, source.clips);

        // Menu music first plays about 2 seconds after start.
        Wait(2.5f);
        Assert.Contains(source.clips, c => c.name == "MenuMusic");
        ui.ToggleMusic();
        Assert.Empty(source.clips);
        // While music is off, playing the sound ID adds nothing, even after 3 seconds.
        audio.GetComponent<PlaySound>().PlaySoundID();
        Wait(3f);
        Assert.Empty(source.clips);
        ui.ToggleMusic();
        Wait(2.5f);
        Assert.Contains(source.clips, c => c.name == "MenuMusic");
    }

    [Fact]
    public void UpdateCheckboxesChecksTheBoxesOfDisabledAudio()
    {
        UIInfo ui = Find<UIInfo>();
        ui.ToggleMusic();
        ui.UpdateCheckboxes();
        Assert.True(ui.musicCheckbox.boxChecked);
        Assert.False(ui.soundCheckbox.boxChecked);
        Assert.Equal("ClickedBox", ui.musicCheckbox.GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void MusicStartsTwoSecondsInRepeatsEveryMusicTimeAndEachSceneChangesTrack()
    {
        AudioSource source = Find<AudioManager>().GetComponent<AudioSource>();
        // No clip at 1.5 s, one at 2.5 s, and a second MenuMusic after 147.5 s in total.
        Wait(1.5f);
        Assert.Empty(source.clips);
        Wait(1f);
        Assert.Single(source.clips);
        Wait(145f);
        Assert.Equal(2, source.clips.Count);
        Assert.All(source.clips, c => Assert.Equal("MenuMusic", c.name));

        // A scene change drops the queued clips, and GameMusic starts 2.5 s into the new scene.
        StartGame();
        Assert.Empty(source.clips);
        Wait(2.5f);
        Assert.Contains(source.clips, c => c.name == "GameMusic");
    }

    [Fact]
    public void LoadLevelFadesSavesAndLoadsAfterTwoAndAHalfSecondsKeepingTheSingletons()
    {
        Upgrades upgrades = Find<Upgrades>();
        PlayerData data = Find<PlayerData>();
        AudioManager audio = Find<AudioManager>();
        LevelManager levels = Find<LevelManager>();
        upgrades.gold = 42;
        Program.Run("press LevelManager.LoadLevel Game");
        // LoadLevel saves at once, before any time passes.
        Assert.Equal(42, PlayerPrefs.GetInt("goldAmount"));

        // At 1.2 s the fade is opaque and the volume is 0. The scene is still Menu at 2.4 s and
        // Game by 2.6 s.
        Wait(1.2f);
        Assert.Equal(1f, levels.fade.color.a);
        Assert.Equal(0f, audio.GetComponent<AudioSource>().volume);
        Wait(1.2f);
        Assert.Equal("Menu", Host.sceneName);
        Wait(0.2f);
        Assert.Equal("Game", Host.sceneName);
        // The same Upgrades and PlayerData instances carry over into the Game scene.
        Assert.Same(upgrades, Find<Upgrades>());
        Assert.Same(data, Find<PlayerData>());

        Find<LevelManager>().LoadLevel("Menu");
        Wait(2.7f);
        Assert.Equal("Menu", Host.sceneName);
        // After the return to Menu, only one active copy of each carried object remains, and gold
        // and volume are restored.
        Assert.Equal(1, Active("Upgrades"));
        Assert.Equal(1, Active("PlayerData"));
        Assert.Equal(1, Active("AudioManager"));
        Assert.Same(audio, Find<AudioManager>());
        Assert.Equal(42, Find<Upgrades>().gold);
        Assert.Equal(1f, audio.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void ButterfliesSpawnFromThePoolDriftAndWrapAt26Units()
    {
        Wait(0.5f);
        // Within 0.5 s, five pooled butterflies are active under the spawner.
        Assert.Equal(5, Active("Butterfly(Clone)"));
        Transform first = Find<Butterfly>().transform;
        Assert.Same(Find<Spawner>().transform, first.parent);
        Vector3 start = first.localPosition;
        Wait(1f);
        Assert.NotEqual(start.x, first.localPosition.x);

        // Past the 26-unit edge, a single frame moves x to the far side, below -25.
        first.localPosition = new Vector3(27f, 0f, -1f);
        Wait(1f / 30f);
        Assert.True(first.localPosition.x < -25f);
    }
}

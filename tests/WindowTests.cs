/*
 * Checks the window manager, the rate-app window, sound and music lookup, and asset quality
 * selection. Windows open one at a time: the party window replaces the settings window, and only
 * one UIWindow exists. In battle the party button opens nothing while the settings button still
 * works. Platform and screen height are static state shared by tests, so they are changed inside
 * try blocks and restored in finally blocks to the editor at 720.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class WindowTests
{
    [Fact]
    public void WindowsOpenOneAtATimeAndClose()
    {
        TestEnv.Boot();
        TestEnv.Do("OpenUIWindow SETTINGS", "tap PartyStatusButton");
        var party = Assert.IsType<PartyStatusWindow>(SystemModel.WindowManager.GetCurrentWindow());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<UIWindow>());
        // The party window holds three WarriorCards among its children.
        Assert.Equal(3, party.GetComponentsInChildren<WarriorCard>().Length);

        TestEnv.Do("tap Close");
        Assert.Null(SystemModel.WindowManager.GetCurrentWindow());
        // WindowType 99 has no window behind it, so opening it throws NullReferenceException.
        Assert.Throws<NullReferenceException>(() => SystemModel.WindowManager.OpenWindow((WindowType)99));

        TestEnv.EnterBattle("1Forest");
        TestEnv.Do("tap PartyStatusButton");
        Assert.Null(SystemModel.WindowManager.GetCurrentWindow());
        TestEnv.Do("tap SettingsButton");
        Assert.IsType<SettingsWindow>(SystemModel.WindowManager.GetCurrentWindow());
    }

    [Fact]
    public void RatingIsSavedAndOpensTheStoreOfThePlatform()
    {
        TestEnv.Boot();
        Application.OpenedUrls.Clear();
        TestEnv.Do("OpenUIWindow RATE_APP", "tap Rate");
        Assert.Equal("true", PersistanceSystem.GetValueFor("App_Rated"));
        // On the editor platform the rating is saved, but no store URL is opened and the window
        // closes.
        Assert.Empty(Application.OpenedUrls);
        Assert.Null(SystemModel.WindowManager.GetCurrentWindow());

        Application.platform = RuntimePlatform.Android;
        try
        {
            TestEnv.Do("OpenUIWindow RATE_APP", "tap Rate");
            Assert.StartsWith("market://", Application.OpenedUrls.Single());
        }
        finally
        {
            Application.platform = RuntimePlatform.WindowsEditor;
        }
    }

    [Fact]
    public void SoundsAndMusicAreFoundByTheirNames()
    {
        TestEnv.StartBattle("0Tutorial", "node1");
        Assert.Equal("ui_click", UserInterfaceSFX.GetUserInterfaceSoundEffect("ui_click").Sounds[0].name);
        var battleSfx = UnityEngine.Object.FindObjectOfType<BattleSFX>();
        Assert.Equal(SpineSoundEffectEnum.KO, ((SpineSoundEffect)battleSfx.GetSpineSfxFromName("ko")).SoundEffectEnum);
        // An unknown sound name throws KeyNotFoundException instead of returning null.
        Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => battleSfx.GetSpineSfxFromName("roar"));

        TestEnv.Do("SkipConversation");
        Assert.Equal(MusicPreset.LEVEL_BATTLE, SystemModel.AudioManager.CurrentSnapshot.Name);
        TestEnv.Do("tap Knight", "tap 2x2");
        // Taking the first move switches the music snapshot from LEVEL_BATTLE to LEVEL_WAVE1.
        Assert.Equal(MusicPreset.LEVEL_WAVE1, SystemModel.AudioManager.CurrentSnapshot.Name);
    }

    [Fact]
    public void WarriorsSoundTheirAttacksAndHits()
    {
        TestEnv.StartBattle("0Tutorial", "node1");
        TestEnv.Do("SkipConversation");
        var screen = Console.Out;
        var log = new System.IO.StringWriter();
        // Console output is captured to read the Sound: lines written during the attack, and
        // restored in finally so a failing tap cannot leave it redirected.
        Console.SetOut(log);
        try
        {
            TestEnv.Do("tap Knight", "drag Knight 2x2", "tap Knight", "tap 3x2");
        }
        finally
        {
            Console.SetOut(screen);
        }
        Assert.Contains("Sound: knight_attack", log.ToString());
        Assert.Contains("Sound: goblin_hit", log.ToString());
    }

    [Fact]
    public void AssetQualityFollowsThePlatformAndScreen()
    {
        try
        {
            (RuntimePlatform, int, string)[] cases = { (RuntimePlatform.Android, 1000, "hdx3"), (RuntimePlatform.Android, 2000, "hdx2"), (RuntimePlatform.WindowsEditor, 1200, "hdx4") };
            foreach (var (platform, height, path) in cases)
            {
                Application.platform = platform;
                Screen.height = height;
                // Initialise runs again for each case so the new platform and height take effect
                // before the path is read.
                DeviceManager.Initialise();
                Assert.Equal(path, DeviceManager.GetPathForAssetQuality());
            }
        }
        finally
        {
            Application.platform = RuntimePlatform.WindowsEditor;
            Screen.height = 720;
        }
    }
}

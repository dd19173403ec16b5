using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Points the game at the repository's data and at a fresh save folder, then loads the models the
/// boot sequence would load.
/// </summary>
public static class TestEnv
{
    public static readonly string Root = FindRoot();

    public static void Reset()
    {
        Engine.Reset();
        Directory.SetCurrentDirectory(Root);
        SystemModel.EventManager = new EventManager();
        GameModel.Tutorials.Clear();
        // The UI sounds are kept in a static map that a second boot scene would fill again.
        var uiSounds = typeof(UserInterfaceSFX).GetField("_userIntefaceSfxDictionary", BindingFlags.NonPublic | BindingFlags.Static);
        ((IDictionary)uiSounds.GetValue(null)).Clear();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
        PersistanceSystem.DeleteAllData();
        new StatFactorsParser().ParseConfig(Resources.Load<TextAsset>("StatFactors").text);
        PersistanceSystem.LoadGameModel();
    }

    /// <summary>Starts the game from the host's boot scene and runs it for a while.</summary>
    public static void Boot(float seconds = 6)
    {
        Reset();
        Scenes.Register();
        Application.LoadLevel("Boot");
        Engine.RunSeconds(seconds);
    }

    /// <summary>Presses a button or taps an object, as the host's tap does.</summary>
    public static void Tap(string name)
    {
        var go = GameObject.Find(name);
        var button = go.GetComponent<UnityEngine.UI.Button>();
        if (button != null) button.Press();
        else go.SendMessage("OnMouseDown");
        Engine.RunSeconds(1);
    }

    private static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "Assets", "Resources"))) dir = dir.Parent;
        return dir.FullName;
    }
}

using System;
using System.IO;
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
        Resources.Root = Path.Combine(Root, "Assets", "Resources");
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
        PersistanceSystem.DeleteAllData();
        new StatFactorsParser().ParseConfig(Resources.Load<TextAsset>("StatFactors").text);
        PersistanceSystem.LoadGameModel();
    }

    private static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "Assets", "Resources"))) dir = dir.Parent;
        return dir.FullName;
    }
}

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
        Restart();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
        PersistanceSystem.DeleteAllData();
        new StatFactorsParser().ParseConfig(Resources.Load<TextAsset>("StatFactors").text);
        PersistanceSystem.LoadGameModel();
    }

    /// <summary>Clears what a new run of the program would not have, but keeps the save.</summary>
    public static void Restart()
    {
        Engine.Reset();
        Directory.SetCurrentDirectory(Root);
        SystemModel.EventManager = new EventManager();
        BattleModel.BattleResources = new BattleResources();
        GameModel.Tutorials.Clear();
        GameModel.UnlockedBuffs = new System.Collections.Generic.List<string> { "manabuff" };
    }

    /// <summary>Starts the game through the host, which runs it until it settles.</summary>
    public static void Boot()
    {
        Reset();
        Host.Start();
    }

    /// <summary>A line of host input: tap, drag, wait or a console command.</summary>
    public static void Do(params string[] lines)
    {
        foreach (var line in lines) Host.Run(line);
    }

    /// <summary>Boots, then starts a battle as the map's Go does.</summary>
    public static BattleEngine StartBattle(string battleId, string nodeId = "node2")
    {
        Boot();
        return EnterBattle(battleId, nodeId);
    }

    public static BattleEngine EnterBattle(string battleId, string nodeId = "node2")
    {
        SystemModel.EventManager.TriggerEvent(new StartBattleEvent(battleId, nodeId, "start", true));
        Host.Settle();
        return UnityEngine.Object.FindObjectOfType<BattleEngine>();
    }

    private static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "Assets", "Resources"))) dir = dir.Parent;
        return dir.FullName;
    }
}

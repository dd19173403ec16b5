/*
 * Drives the whole boot through TestEnv and checks the scene, models and UI it leaves behind: the
 * map scene, level and conversation data, scheduled notifications, starting gold and which nodes
 * are unlocked. A private Recorder listener captures events, so a test can see what tapping Go
 * sends. Other facts check the Android expansion loader's progress and completion callback. One
 * fact writes a debug bootstrap file that, when present at boot, starts a conversation and is
 * deleted.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
    /// <summary>
    /// Collects every event passed to it, in order, so assertions can inspect what was triggered.
    /// </summary>
    private class Recorder : IEventListener
    {
        public readonly List<IEvent> Events = new List<IEvent>();
        public bool HandleEvent(IEvent evt) { Events.Add(evt); return true; }
    }

    [Fact]
    public void BootLoadsTheDataAndLandsOnTheMap()
    {
        TestEnv.Boot();

        Assert.Equal("MetaMap", Application.loadedLevelName);
        Assert.Equal(GameState.META_MAP, GameModel.CurrenGameState);
        Assert.Equal(3, GameModel.LevelDetails.Count);
        Assert.Equal("Forest", GameModel.GetConversationModel("Tutorial1").BackgroundScene);
        Assert.True(GameModel.Tutorials.ContainsKey("FirstBattle"));
        Assert.Contains(NotificationManager.Scheduled, n => n.Message.StartsWith("Your party"));
        Assert.Equal(100, GameModel.CurrencyModel.Gold);
        Assert.False(GameObject.Find("LoadingScreen").GetComponent<Canvas>().enabled);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AnExpansionDownloadCompletesOnce()
    {
        TestEnv.Reset();
        // The platform is a shared static, so the finally block restores the editor platform for
        // later tests.
        Application.platform = RuntimePlatform.Android;
        try
        {
            int completed = 0;
            var loader = new ObbResourceLoader();
            loader.LoadAsset(() => completed++, null);
            // The tuple is built left to right. completed is read as 0 before the first
            // GetLoadProgress call, which reports 1 and fires the callback. The second call also
            // reports 1, and the next assertion shows the callback did not fire again.
            Assert.Equal((0, 1f, 1f), (completed, loader.GetLoadProgress(), loader.GetLoadProgress()));
            Assert.Equal(1, completed);
        }
        finally
        {
            Application.platform = RuntimePlatform.WindowsEditor;
        }
    }

    [Fact]
    public void ANodeOpensOnceTheOneBeforeItIsCompleted()
    {
        TestEnv.Boot();
        var nodes = Object.FindObjectsOfType<MapNode>();
        // The assertion relies on FindObjectsOfType returning the nodes in map order.
        Assert.Equal(new[] { true, false, false }, System.Array.ConvertAll(nodes, n => n.IsUnlocked));

        TestEnv.Do("tap Node2");
        // Tapping a locked node must not open the level pop-up. Find returns null when no object
        // has the name, and Unity's object-to-bool conversion makes that false.
        Assert.False(GameObject.Find("LevelDetailPopUp"));

        TestEnv.Do("SetNodeCompleted node1");
        Assert.Equal(new[] { true, true, false }, System.Array.ConvertAll(nodes, n => n.IsUnlocked));
        // Exactly one Lock label remains, on the third node, which is still locked.
        Assert.Equal("Wolf Den (locked)", Assert.Single(GameObject.SceneObjectsNamed("Lock")).GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void ThePopUpShowsTheLevelAndGoStartsItsBattle()
    {
        TestEnv.Boot();
        var recorder = new Recorder();
        // Listeners are keyed by the event type's full name string.
        SystemModel.EventManager.AddListener(typeof(StartBattleEvent).ToString(), recorder);

        TestEnv.Do("tap Node1");
        Assert.Equal("Training Grounds", GameObject.Find("BattleName").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Waves: 1", GameObject.Find("WaveCount").GetComponent<UnityEngine.UI.Text>().text);

        TestEnv.Do("tap Go");
        var start = Assert.IsType<StartBattleEvent>(Assert.Single(recorder.Events));
        Assert.Equal(("0Tutorial", "node1"), (start.BattleId, start.NodeId));
    }

    [Fact]
    public void ATestFileStartsItsConversationAndIsDeleted()
    {
        // The path is relative to the repository root, which TestEnv makes the working directory.
        // The finally block removes the file and its folder even when boot has already deleted the
        // file.
        const string file = "Assets/Resources/Debug/Bootstrap.json";
        TestEnv.Reset();
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, "{\"mode\":\"conversation\",\"id\":\"Tutorial2\"}");
        try
        {
            TestEnv.Boot();
            Assert.False(File.Exists(file));
            Assert.Equal("Well fought. The forest lies ahead.", GameObject.Find("Line").GetComponent<UnityEngine.UI.Text>().text);
            // Two taps go through the conversation's lines, after which its view is gone.
            TestEnv.Do("tap Next");
            TestEnv.Do("tap Next");
            Assert.False(GameObject.Find("ConversationView"));
        }
        finally
        {
            File.Delete(file);
            Directory.Delete(Path.GetDirectoryName(file));
        }
    }
}

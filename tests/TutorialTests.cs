/*
 * Drives the booted game with scripted taps, waits and console commands, and reads UI text back by
 * object name. The first test checks the first battle's opening conversation, the tutorial steps
 * shown after it, a restart when triggered again, and the saved completion that makes a replay
 * skip the tutorial. The second test plays and skips a conversation, then fires map and wave
 * triggers; only the wave trigger starts a conversation.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Returns the Text of the named GameObject, or an empty string when none is found, so a hidden
    /// or destroyed label reads as empty.
    /// </summary>
    private static string Label(string name) { var go = GameObject.Find(name); return go == null ? "" : go.GetComponent<Text>().text; }

    [Fact]
    public void TheTutorialBattleTalksThenTeachesEachStepOnceForGood()
    {
        TestEnv.Boot();
        TestEnv.Do("tap Node1", "tap Go");
        Assert.Equal(("Knight", "Goblins on the road! Stay close and follow my lead."), (Label("Speaker"), Label("Line")));
        TestEnv.Do("tap Next");
        Assert.Equal("Archer", Label("Speaker"));
        TestEnv.Do("tap Next", "tap Next");
        // After two more taps on Next the conversation is over, leaving the Line label empty.
        Assert.Empty(Label("Line"));

        Assert.Equal("Tap the Knight to select him.", Label("TutorialMessage"));
        Assert.NotNull(GameObject.Find("Arrow(Clone)"));
        // The turn's timer stands still while a tutorial runs.
        TestEnv.Do("wait 25", "tap Mage");
        // Three moves remain: the 25-second wait spent none, and neither did the tap on the Mage,
        // which the step does not expect.
        Assert.Equal(3, BattleModel.PlayerMovesRemaining);
        Assert.Equal("Tap the Knight to select him.", Label("TutorialMessage"));

        TestEnv.Do("tap Knight");
        Assert.Equal("Drag him to the highlighted tile.", Label("TutorialMessage"));
        Assert.NotNull(GameObject.Find("Hand(Clone)"));
        // Triggered again mid-step, the tutorial starts over and the step's hand goes.
        SystemModel.EventManager.TriggerEvent(new ShowTutorialEvent("FirstBattle"));
        TestEnv.Do("wait 2");
        Assert.Null(GameObject.Find("Hand(Clone)"));
        Assert.Equal("Tap the Knight to select him.", Label("TutorialMessage"));
        // The restarted tutorial is finished by selecting the Knight, dragging him to 2x2,
        // selecting him again and tapping tile 3x2.
        TestEnv.Do("tap Knight", "drag Knight 2x2", "tap Knight", "tap 3x2");
        Assert.Empty(Label("TutorialMessage"));
        Assert.False(SystemModel.TutorialController.IsTutorialActive());
        // The finished id is appended last to the comma-separated Tutorials_Completed value, which
        // is what keeps the replay after the restart free of tutorial messages.
        Assert.Equal("FirstBattle", PersistanceSystem.GetValueFor("Tutorials_Completed").Split(',').Last());

        TestEnv.Restart();
        Host.Start();
        TestEnv.Do("tap Node1", "tap Go", "SkipConversation");
        Assert.Equal("Battle", Application.loadedLevelName);
        Assert.Empty(Label("TutorialMessage"));
    }

    [Fact]
    public void TheConsolePlaysSkipsAndTestsTriggers()
    {
        TestEnv.Boot();
        TestEnv.Do("PlayConversation Tutorial2");
        Assert.Equal("Well fought. The forest lies ahead.", Label("Line"));
        TestEnv.Do("SkipConversation");
        Assert.Empty(Label("Line"));

        TestEnv.Do("TestMapNodeTrigger ON_RETURN_TO_MAP node9");
        Assert.Empty(Label("Line"));
        TestEnv.Do("TestWaveTrigger ON_WAVE_START 0Tutorial 1");
        Assert.Equal("Goblins on the road! Stay close and follow my lead.", Label("Line"));
    }
}

/*
 * Loads three triggers from JSON and checks how TriggerSystem.CheckTrigger matches them and runs
 * their actions. A wave-start trigger for battle b1, wave 2, has a conversation action followed by
 * a tutorial action. Two return-to-map triggers, one tied to node2 and one with no node, each show
 * a tutorial. The recorder listens for conversation and tutorial events, so each fact can see
 * which actions fired and in what order.
 */
using System.Collections.Generic;
using Xunit;

public class TriggerTests
{
    private class Recorder : IEventListener
    {
        public readonly List<IEvent> Events = new List<IEvent>();
        public bool HandleEvent(IEvent evt) { Events.Add(evt); return true; }
    }

    /// <summary>
    /// xUnit makes a new instance for each fact, so each fact gets an empty recorder registered on
    /// a freshly reset event manager.
    /// </summary>
    private readonly Recorder recorder = new Recorder();

    public TriggerTests()
    {
        TestEnv.Reset();
        SystemModel.EventManager.AddListener(typeof(StartConversationEvent).ToString(), recorder);
        SystemModel.EventManager.AddListener(typeof(ShowTutorialEvent).ToString(), recorder);
        TriggerParser.LoadTriggerData(@"{ ""triggers"": [
            { ""type"": ""ON_WAVE_START"", ""battleId"": ""b1"", ""wave"": 2, ""actions"": [ { ""type"": ""conversation"", ""id"": ""c1"" }, { ""type"": ""tutorial"", ""id"": ""t1"" } ] },
            { ""type"": ""ON_RETURN_TO_MAP"", ""node"": ""node2"", ""actions"": [ { ""type"": ""tutorial"", ""id"": ""t2"" } ] },
            { ""type"": ""ON_RETURN_TO_MAP"", ""actions"": [ { ""type"": ""tutorial"", ""id"": ""t3"" } ] } ] }");
    }

    [Fact]
    public void AMatchRunsItsActionsInOrderThenCompletes()
    {
        bool completed = false;
        TriggerSystem.CheckTrigger(new WaveTrigger { battleId = "b1", wave = 2 }, TriggerType.ON_WAVE_START, () => completed = true);

        var conversation = Assert.IsType<StartConversationEvent>(Assert.Single(recorder.Events));
        Assert.Equal("c1", conversation.ConversationId);
        // Actions wait on each other: the tutorial does not start, and the completion callback is
        // not called, until the conversation reports completion.
        Assert.False(completed);

        conversation.OnComplete();
        Assert.Equal("t1", Assert.IsType<ShowTutorialEvent>(recorder.Events[1]).TutorialIdentifier);
        Assert.True(completed);
    }

    [Fact]
    public void NoMatchCompletesAtOnce()
    {
        bool completed = false;
        TriggerSystem.CheckTrigger(new WaveTrigger { battleId = "b1", wave = 2 }, TriggerType.ON_WAVE_END, () => completed = true);
        TriggerSystem.CheckTrigger(new WaveTrigger { battleId = "b2", wave = 2 }, TriggerType.ON_WAVE_START, null);
        TriggerSystem.CheckTrigger(new MapNodeTrigger { node = "node9" }, TriggerType.ON_RETURN_TO_MAP, null);

        // A trigger type with no match calls the completion callback at once. The other two calls
        // pass a null callback, and they also raise no event.
        Assert.True(completed);
        Assert.Empty(recorder.Events);
    }

    [Fact]
    public void AReturnToTheMapMatchesTheLastCompletedNode()
    {
        GameModel.LastCompletedMapNode = "node2";
        // Return-to-map matching uses GameModel.LastCompletedMapNode, not the object passed in.
        // node2 matches both triggers in file order, while node1 matches only the one with no
        // node.
        TriggerSystem.CheckTrigger(new object(), TriggerType.ON_RETURN_TO_MAP, null);
        Assert.Equal(new[] { "t2", "t3" }, recorder.Events.ConvertAll(e => ((ShowTutorialEvent)e).TutorialIdentifier).ToArray());

        recorder.Events.Clear();
        GameModel.LastCompletedMapNode = "node1";
        TriggerSystem.CheckTrigger(new object(), TriggerType.ON_RETURN_TO_MAP, null);
        Assert.Equal("t3", ((ShowTutorialEvent)Assert.Single(recorder.Events)).TutorialIdentifier);
    }
}

/*
 * Checks that the tutorial parser fills GameModel.Tutorials from a JSON document. It covers the
 * delay and each step's pointer, target, destination and message key. It also checks that a parsed
 * step matches only progress events of its type, and of its progress value when one is given.
 */
using Xunit;

public class TutorialParserTests
{
    [Fact]
    public void StepsKeepTheirPointerTargetsAndDestinations()
    {
        // GameModel.Tutorials is static and outlives a single test, so it is emptied first so that
        // t1 starts absent.
        GameModel.Tutorials.Clear();
        TutorialParser.LoadTutorialData(@"{ ""tutorials"": [ { ""id"": ""t1"", ""delay"": 1.5, ""steps"": [
            { ""pointer"": ""TAP"", ""targetType"": ""WARRIOR"", ""targetValue"": ""Knight"", ""progressType"": ""SELECT_WARRIOR"", ""progressValue"": ""Knight"", ""messageKey"": ""tut-1"" },
            { ""pointer"": ""DRAG"", ""targetType"": ""WARRIOR"", ""targetValue"": ""Knight"", ""destinationType"": ""TILE"", ""destinationValue"": ""3,5"", ""progressType"": ""MOVE_WARRIOR"" } ] } ] }");

        var tutorial = GameModel.Tutorials["t1"];
        Assert.Equal(1.5f, tutorial.Delay);
        // Target is held as an object; for a WARRIOR target it is the warrior's name, so it is
        // cast to string.
        Assert.Equal((TutorialPointer.TAP, "Knight", "tut-1"), (tutorial.Steps[0].Pointer, (string)tutorial.Steps[0].Target, tutorial.Steps[0].MessageKey));
        // A TILE destination value of "3,5" becomes a GridPos with x = 3 and y = 5, stored as an
        // object and cast back.
        Assert.Equal(new GridPos { x = 3, y = 5 }, (GridPos)tutorial.Steps[1].Destination);
        Assert.Equal(PointerTargetType.TILE, tutorial.Steps[1].DestinationType);

        Assert.True(tutorial.Steps[0].IsExpectedEvent(new TutorialProgressEvent(TutorialProgressType.SELECT_WARRIOR, "Knight")));
        Assert.False(tutorial.Steps[0].IsExpectedEvent(new TutorialProgressEvent(TutorialProgressType.SELECT_WARRIOR, "Mage")));
        // The second step has no progressValue, so a MOVE_WARRIOR event with any value, here
        // "1,1", is accepted.
        Assert.True(tutorial.Steps[1].IsExpectedEvent(new TutorialProgressEvent(TutorialProgressType.MOVE_WARRIOR, "1,1")));

        // A second document that reuses the id t1 and has no steps is rejected with
        // ArgumentException.
        Assert.Throws<System.ArgumentException>(() => TutorialParser.LoadTutorialData(@"{ ""tutorials"": [ { ""id"": ""t1"", ""steps"": [] } ] }"));
    }
}

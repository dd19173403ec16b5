/*
 * Checks that the persistent models write through to the save. Each check builds a fresh model or
 * reloads the game model to read values back from storage. The facts cover gold changes clamped at
 * zero, party changes and the starting level and experience of new members, completed nodes kept
 * once and in order, and loading after a save is deleted or replaced by JSON. The constructor
 * resets to a new save folder, so each fact starts from 100 gold and the default party.
 */
using Xunit;

public class SaveTests
{
    public SaveTests() { TestEnv.Reset(); }

    [Fact]
    public void GoldChangesSurviveAReloadAndNeverGoBelowZero()
    {
        GameModel.CurrencyModel.IncrementGold(50, "test");
        Assert.Equal(150, new CurrencyModel().Gold);

        // Taking 500 from 150 stops at 0 instead of going negative, both in memory and in the
        // reloaded save.
        GameModel.CurrencyModel.DecrementGold(500, "test");
        Assert.Equal(0, GameModel.CurrencyModel.Gold);
        Assert.Equal(0, new CurrencyModel().Gold);
    }

    [Fact]
    public void PartyChangesSurviveAReload()
    {
        var party = GameModel.PartyModel;
        Assert.Equal(new[] { 2, 1, 1 }, party.ActivePartyMembers.ConvertAll(m => m.currentLevel).ToArray());

        party.SetParty("Knight", "Mage");
        party.AddPartyMember("Rogue");

        var reloaded = new PartyModel();
        var rogue = reloaded.UnlockedPartyMembers.Find(m => m.name == "Rogue");
        // A new warrior starts at the party's average level with 80% of that level's threshold.
        Assert.Equal((1, 80), (rogue.currentLevel, rogue.experience));
        Assert.Equal(new[] { "Knight", "Mage", "Rogue" }, reloaded.ActivePartyMembers.ConvertAll(m => m.name).ToArray());
        // The Knight keeps its 40 experience through SetParty.
        Assert.Equal(40, reloaded.ActivePartyMembers[0].experience);

        // A warrior first unlocked by SetParty keeps its starting level and experience too.
        party.SetParty("Knight", "Archer", "Bard");
        var bard = new PartyModel().UnlockedPartyMembers.Find(m => m.name == "Bard");
        Assert.Equal((1, 80), (bard.currentLevel, bard.experience));
    }

    [Fact]
    public void ACompletedNodeIsSavedOnceAndLoadsBack()
    {
        GameModel.SetNodeCompleted("node1");
        GameModel.SetNodeCompleted("node2");
        GameModel.SetNodeCompleted("node1");
        // Completing node1 a second time leaves node2 as the last completed node, and the reload
        // below shows node1 stored only once.
        Assert.Equal("node2", GameModel.LastCompletedMapNode);

        PersistanceSystem.LoadGameModel();
        Assert.Equal(new[] { "node1", "node2" }, GameModel.CompletedMapNodes.ToArray());
        Assert.Equal("node2", GameModel.LastCompletedMapNode);
    }

    [Fact]
    public void DeletedOrReplacedSavesLoadFromTheirSource()
    {
        GameModel.CurrencyModel.IncrementGold(50, "test");
        PersistanceSystem.DeleteUserSave(PersistanceSystem.UserId);
        // With the user's save deleted, a new model falls back to the starting 100 gold.
        Assert.Equal(100, new CurrencyModel().Gold);

        PersistanceSystem.DeserializeAndLoadData("{\"Player_Gold\":\"7\",\"Completed_Nodes\":\"a,b\"}");
        Assert.Equal(7, GameModel.CurrencyModel.Gold);
        Assert.Equal(new[] { "a", "b" }, GameModel.CompletedMapNodes.ToArray());

        // Empty strings for the party keys load as empty lists.
        PersistanceSystem.DeserializeAndLoadData("{\"Unlocked_Party_Members\":\"\",\"Active_Party_Members\":\"\"}");
        Assert.Empty(GameModel.PartyModel.UnlockedPartyMembers);
        Assert.Empty(GameModel.PartyModel.ActivePartyMembers);
    }
}

/*
 * Plays battles to their end and checks the result screens. Winning the last wave shows new levels
 * and gold, marks the node complete, saves the party and returns to the map. A warrior at the
 * level cap stops counting there. A cleared wave loads the next with the party unchanged. A lost
 * battle offers a paid revive, a retry or a surrender. Label reads a UI text by object name, and
 * DefeatEnemies sets every enemy's health to zero before letting a turn pass.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ResultTests
{
    private static WarriorView Warrior(string name) { return BattleModel.Players.Concat(BattleModel.Enemies).First(w => w.name == name); }

    private static string Label(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    private static void DefeatEnemies()
    {
        foreach (var enemy in BattleModel.Enemies) enemy.Stats.Health = 0;
        // The turn's end finds no enemy standing.
        TestEnv.Do("wait 25");
    }

    [Fact]
    public void TheLastWaveWonLevelsUpSavesAndReturnsToTheMap()
    {
        TestEnv.Boot();
        // The command's JSON holds a Warrior_Levels value that is itself escaped JSON, giving the
        // Knight level 2 and 235 experience.
        TestEnv.Do("LoadSaveFromJSON {\"Warrior_Levels\":\"{\\\"warriors\\\":[{\\\"name\\\":\\\"Knight\\\",\\\"level\\\":\\\"2\\\",\\\"experience\\\":\\\"235\\\"}]}\"}");
        TestEnv.EnterBattle("0Tutorial", "node1");
        TestEnv.Do("SkipConversation");
        var knight = Warrior("Knight");
        // One kill is added directly, and the second comes from striking the goblin left on 1
        // health, so the Knight ends with two kills.
        knight.Stats.IncrementKills();
        Warrior("Goblin-3x2").Stats.Health = 1;
        TestEnv.Do("drag Knight 2x2", "tap Knight", "tap 3x2");

        // Two kills add 2 * 235 / 100 = 4 experience: past level 2's 238.
        Assert.NotNull(Object.FindObjectOfType<BattleWonWindow>());
        Assert.Equal("3", Label("Level"));
        Assert.Equal(GameModel.CurrencyModel.Gold.ToString(), Label("Gold"));
        Assert.Contains("node1", GameModel.CompletedMapNodes);
        // A freshly built PartyModel reads the Knight back at level 3 with 1 experience: 235 + 4 =
        // 239, less the 238 that level 2 needs.
        Assert.Equal((3, 1), (new PartyModel().ActivePartyMembers[0].currentLevel, new PartyModel().ActivePartyMembers[0].experience));

        TestEnv.Do("tap Continue", "SkipConversation");
        Assert.Equal(("MetaMap", GameState.META_MAP), (Application.loadedLevelName, GameModel.CurrenGameState));
        // The second map node is unlocked after the return, because node1 is now complete.
        Assert.True(Object.FindObjectsOfType<MapNode>()[1].IsUnlocked);
    }

    [Fact]
    public void AWarriorReachingTheLevelCapCountsUpToIt()
    {
        TestEnv.Boot();
        TestEnv.Do("LoadSaveFromJSON {\"Warrior_Levels\":\"{\\\"warriors\\\":[{\\\"name\\\":\\\"Knight\\\",\\\"level\\\":\\\"9\\\",\\\"experience\\\":\\\"1550\\\"}]}\"}");
        TestEnv.EnterBattle("0Tutorial", "node1");
        TestEnv.Do("SkipConversation");
        Warrior("Knight").Stats.IncrementKills();
        Warrior("Goblin-3x2").Stats.Health = 1;
        TestEnv.Do("drag Knight 2x2", "tap Knight", "tap 3x2");

        // Two kills add 2 * 1550 / 100 = 31 experience: past level 9's 1559, to the cap, which keeps none.
        Assert.Equal(("10", "+9"), (Label("Level"), Label("ExperienceGained")));
        TestEnv.Do("tap Continue");
        Assert.Equal("MetaMap", Application.loadedLevelName);
    }

    [Fact]
    public void AClearedWaveLoadsTheNextWithThePartyAsItWas()
    {
        TestEnv.StartBattle("1Forest");
        Warrior("Knight").Stats.Health = 100;
        DefeatEnemies();

        // Waves count from 0, so 1 means the second wave has loaded, and the Knight's lowered
        // health has carried over into it.
        Assert.Equal(1, BattleModel.CurrentWave);
        Assert.Equal(new[] { "Goblin-5x1", "Wolf-5x3" }, BattleModel.Enemies.Select(e => e.name).ToArray());
        Assert.Equal(100, Warrior("Knight").Stats.Health);
    }

    [Fact]
    public void ALostBattleRevivesForGoldRetriesOrSurrenders()
    {
        TestEnv.StartBattle("1Forest");
        foreach (var player in BattleModel.Players) player.Stats.Health = 0;
        TestEnv.Do("wait 25");
        Assert.NotNull(Object.FindObjectOfType<BattleLostWindow>());
        // The revive price here is 40, and reviving takes it from the starting 100 gold, leaving
        // 60.
        Assert.Equal(40, BattleModel.GoldToRevive);

        TestEnv.Do("tap Revive");
        Assert.Equal(60, GameModel.CurrencyModel.Gold);
        Assert.Null(Object.FindObjectOfType<BattleLostWindow>());
        Assert.True(BattleModel.Players.All(p => p.Stats.Health == p.Stats.MaxHealth));
        Assert.Equal(0, BattleModel.CurrentWave);

        foreach (var player in BattleModel.Players) player.Stats.Health = 0;
        // Spending the last 60 leaves no gold, so the next revive tap does nothing: the button is
        // disabled and the window stays open.
        TestEnv.Do("DecrementCurrency 60", "wait 25", "tap Revive");
        Assert.False(GameObject.Find("Revive").GetComponent<Button>().interactable);
        Assert.NotNull(Object.FindObjectOfType<BattleLostWindow>());

        TestEnv.Do("tap Retry");
        // Retry reloads the battle with all three players alive.
        Assert.Equal(("Battle", 3), (Application.loadedLevelName, BattleModel.Players.Count(p => p.Stats.Health > 0)));

        foreach (var player in BattleModel.Players) player.Stats.Health = 0;
        TestEnv.Do("wait 25", "tap Surrender");
        Assert.Equal("MetaMap", Application.loadedLevelName);
    }
}

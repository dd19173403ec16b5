/*
 * Checks that BattleParser.ParseBattleConfig turns a JSON battle manifest into the static
 * BattleModel, and that keys left out of the manifest take default values. The first test reads
 * the fully filled first wave. The second test steps through both waves with IncrementWave and
 * GetCurrentWaveData, and then past the last one.
 */
using Xunit;

public class BattleParserTests
{
    /// <summary>
    /// xUnit builds a new instance for each fact, so this reset runs before every test; parsing
    /// writes static BattleModel state that would otherwise carry over from one test to the next.
    /// </summary>
    public BattleParserTests() { TestEnv.Reset(); }

    /// <summary>
    /// The first wave sets every per-wave key; the second sets only floorMatrix, so the defaults
    /// show up there. Matrices are rows of columns: floorMatrix[1][2] is the second row, third
    /// column, which holds 2.
    /// </summary>
    private const string Manifest = @"{
        ""id"": ""b1"", ""hasRewards"": false, ""environment"": ""Cave"",
        ""size"": { ""columns"": 3, ""rows"": 2 },
        ""enemies"": [ { ""name"": ""Goblin"", ""level"": 2, ""items"": [ { ""name"": ""healthbuff"", ""dropChance"": 0.5 } ] }, { ""name"": ""Wolf"", ""level"": 3 } ],
        ""waves"": [
            { ""floorMatrix"": [[0,1,0],[0,0,2]], ""enemyWarriorsMatrix"": [[0,0,1],[0,0,0]], ""initialTurn"": ""Enemy"", ""borders"": 1,
              ""breakables"": { ""matrix"": [[0,0,0],[1,0,0]], ""drops"": [ { ""name"": ""manabuff"", ""dropChance"": 1 } ] } },
            { ""floorMatrix"": [[0,0,0],[0,0,0]] }
        ] }";

    [Fact]
    public void AManifestFillsTheBattleModel()
    {
        // The node id comes from this argument, not from the manifest.
        new BattleParser().ParseBattleConfig(Manifest, "node3");

        Assert.Equal(("b1", "node3", "Cave", false), (BattleModel.BattleId, BattleModel.NodeId, BattleModel.BattleEnvironment, BattleModel.HasRewards));
        Assert.Equal((3, 2, 2), (BattleModel.Columns, BattleModel.Rows, BattleModel.TotalWaves));
        Assert.Equal(("Goblin", 2, "healthbuff", 0.5f), (BattleModel.EnemyTypes[0].enemyName, BattleModel.EnemyTypes[0].enemyLevel, BattleModel.EnemyTypes[0].itemDropData[0].dropName, BattleModel.EnemyTypes[0].itemDropData[0].dropChance));

        var wave = BattleModel.GetCurrentWaveData();
        Assert.Equal(2, wave.floorMatrix[1][2]);
        Assert.Equal(1, wave.enemyWarriorsMatrix[0][2]);
        Assert.Equal(1, wave.breakablesMatrix[1][0]);
        Assert.Equal((InitialTurn.Enemy, 1), (wave.initialTurn, wave.borderLayout));
        Assert.Equal("manabuff", wave.destructableDrops[0].dropName);
    }

    [Fact]
    public void MissingKeysFallBack()
    {
        // Deleting the hasRewards key shows the flag defaults to true; an empty node id is
        // accepted.
        new BattleParser().ParseBattleConfig(Manifest.Replace(@"""hasRewards"": false,", ""), "");

        Assert.True(BattleModel.HasRewards);
        // The Wolf lists no items, so its drop list is empty rather than null.
        Assert.Empty(BattleModel.EnemyTypes[1].itemDropData);
        // The second wave names only floorMatrix: initialTurn falls back to Random, wallsMatrix is
        // filled with zero rows three columns wide, and destructableDrops is empty.
        BattleModel.IncrementWave();
        var wave = BattleModel.GetCurrentWaveData();
        Assert.Equal(InitialTurn.Random, wave.initialTurn);
        Assert.Equal(new[] { 0, 0, 0 }, wave.wallsMatrix[1]);
        Assert.Empty(wave.destructableDrops);
        // The manifest has two waves, so a third increment leaves the index past the end, and
        // GetCurrentWaveData throws instead of returning null.
        BattleModel.IncrementWave();
        Assert.Throws<System.ArgumentOutOfRangeException>(() => BattleModel.GetCurrentWaveData());
    }
}

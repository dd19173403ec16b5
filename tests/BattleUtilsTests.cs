/*
 * Checks the battle arithmetic in BattleUtils: gold per kill, level experience thresholds, the
 * revive price and the experience earned from kills. The constructor resets the test environment
 * before each fact. The second fact parses a minimal battle config before filling BattleModel's
 * party list, because the revive price and the kill experience are computed from that list.
 */
using Xunit;

public class BattleUtilsTests
{
    public BattleUtilsTests() { TestEnv.Reset(); }

    [Fact]
    public void GoldForKillsIsFixedToLevelFiveThenVaries()
    {
        Assert.Equal(15, BattleUtils.CalculateGoldForKill(5));
        // Seeding Unity's random generator makes the fifty level-10 rolls repeatable, so the set
        // of amounts seen can be compared exactly: five values, three apart.
        UnityEngine.Random.InitState(1);
        var seen = new System.Collections.Generic.SortedSet<int>();
        for (int i = 0; i < 50; i++) seen.Add(BattleUtils.CalculateGoldForKill(10));
        Assert.Equal(new[] { 24, 27, 30, 33, 36 }, seen);
    }

    [Fact]
    public void ExperienceThresholdsReviveCostAndKillBonus()
    {
        Assert.Equal((100f, 238f), (BattleUtils.CalculateLevelExperienceThreshold(1), BattleUtils.CalculateLevelExperienceThreshold(2)));

        new BattleParser().ParseBattleConfig("{\"id\":\"b\",\"size\":{\"columns\":1,\"rows\":1},\"waves\":[{}]}", "n");
        var knight = new WarriorStats("Knight", WarriorStatsTests.Knight(), 2);
        var mage = new WarriorStats("Mage", WarriorStatsTests.Knight(), 3);
        BattleModel.PartyStatsList.AddRange(new[] { knight, mage });
        Assert.Equal(50, BattleUtils.CalculateGoldToRevive());

        // The Knight starts with 40 experience: 3 kills give 3 * 40 / 100 = 1 more.
        knight.IncrementKills(); knight.IncrementKills(); knight.IncrementKills();
        BattleUtils.CalculateTotalWarriorExperience();
        Assert.Equal((41, 0), (knight.Experience, mage.Experience));
    }
}

using Xunit;

public class BattleUtilsTests
{
    public BattleUtilsTests() { TestEnv.Reset(); }

    [Fact]
    public void GoldForKillsIsFixedToLevelFiveThenVaries()
    {
        Assert.Equal(15, BattleUtils.CalculateGoldForKill(5));
        UnityEngine.Random.InitState(1);
        for (int i = 0; i < 50; i++)
        {
            int gold = BattleUtils.CalculateGoldForKill(10);
            Assert.InRange(gold, 24, 33);
            Assert.Equal(0, gold % 3);
        }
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

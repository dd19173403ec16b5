/*
 * Checks warrior stat arithmetic. A buff and its matching debuff cancel out, even when a level is
 * gained while buffed. Experience raises one level at a time and keeps the overflow until the
 * level cap, where it resets to zero. Health and mana are clamped to their range.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WarriorStatsTests
{
    /// <summary>
    /// Builds a new ClassAttributes on each call, so no test can change the values another test
    /// starts from.
    /// </summary>
    public static ClassAttributes Knight()
    {
        return new ClassAttributes
        {
            baseAttributePoints = 15,
            attributeWeights = new Attributes(40, 20, 30, 10),
            movementRange = 2,
            attackRange = 1,
        };
    }

    /// <summary>
    /// xUnit creates a new instance for each test, so the shared environment is reset before every
    /// test.
    /// </summary>
    public WarriorStatsTests() { TestEnv.Reset(); }

    [Fact]
    public void BuffThenDebuffGivesBackTheStartingStats()
    {
        var stats = new WarriorStats("Knight", Knight(), 5);
        var before = (stats.MovementRange, stats.CriticalChance, stats.Defense, stats.MaxHealth);
        var buff = new BuffStruct { attributes = new Attributes(0, 3, 2, 0), critPercent = 0.2f, defendPercent = 0.3f, movementRange = 1 };

        stats.ApplyBuff(buff);
        Assert.Equal(before.MovementRange + 1, stats.MovementRange);
        Assert.Equal(0.7f, stats.Defense, 3);
        // Debuff takes back exactly what ApplyBuff added: movement range, critical chance, defense
        // and max health all return to their starting values.
        stats.Debuff(buff);

        Assert.Equal(before, (stats.MovementRange, stats.CriticalChance, stats.Defense, stats.MaxHealth));

        // A level gained while buffed keeps the buff, so the debuff lands on the new level's stats.
        var levelSix = new WarriorStats("Knight", Knight(), 6);
        stats.ApplyBuff(buff);
        stats.IncrementExperience(1000, "test");
        stats.Debuff(buff);
        Assert.Equal((6, levelSix.CriticalChance, levelSix.MaxHealth), (stats.Level, stats.CriticalChance, stats.MaxHealth));
    }

    [Fact]
    public void ExperienceRaisesOneLevelAndKeepsTheOverflowUntilTheCap()
    {
        // The fourth argument caps the level at 3; the warrior starts at level 1.
        var stats = new WarriorStats("Archer", Knight(), 1, 3);
        stats.IncrementExperience(130, "test");
        // 130 experience passes level 1's threshold once, leaving 130 − 100 = 30 carried into
        // level 2.
        Assert.Equal((2, 30), (stats.Level, stats.Experience));

        // 238 is level 2's threshold; reaching the cap sets experience to 0.
        stats.IncrementExperience(300, "test");
        // 30 + 300 = 330 passes 238 and reaches the cap, so experience is zeroed instead of
        // keeping 92.
        Assert.Equal((3, 0), (stats.Level, stats.Experience));

        stats.IncrementExperience(500, "test");
        // At the cap, further experience changes neither level nor experience.
        Assert.Equal((3, 0), (stats.Level, stats.Experience));
    }

    [Fact]
    public void HealthAndManaStayWithinTheirMaximum()
    {
        var stats = new WarriorStats("Knight", Knight(), 5);
        stats.Health -= 10;
        stats.ApplyBuff(new BuffStruct { healPercent = 1f, manaPoints = 3 });
        // A healPercent of 1 restores health to MaxHealth and no further.
        Assert.Equal(stats.MaxHealth, stats.Health);
        // Three mana points leave Mana at 1, its maximum here.
        Assert.Equal(1, stats.Mana);
        stats.Health = -5;
        // A negative health value is clamped to 0 when set.
        Assert.Equal(0, stats.Health);
    }
}

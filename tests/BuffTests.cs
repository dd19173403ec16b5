/*
 * Plays battles through TestEnv commands to check the buff tray. Tapping a buff shows its
 * description, dropping it on an empty cell sends it back, and dropping it on a warrior applies it
 * and removes it. Warrior finds a player or enemy view by object name, and Buffs lists the names
 * in the tray in order. Other facts cover health, movement, bomb, freeze and poison effects over
 * turns, buffs that appear once their map node is completed, and enemies that drop only unlocked
 * buffs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BuffTests
{
    /// <summary>
    /// Searches players first, then enemies. First throws when no view has the name, which fails
    /// the test.
    /// </summary>
    private static WarriorView Warrior(string name) { return BattleModel.Players.Concat(BattleModel.Enemies).First(w => w.name == name); }

    private static string[] Buffs() { return BattleModel.BattleBuffs.BuffInstances.Select(b => b.name).ToArray(); }

    [Fact]
    public void ManaGoesToAWarriorWithRoomAndOtherDropsGoBack()
    {
        TestEnv.StartBattle("1Forest");
        Assert.Equal(new[] { "ManaBuff" }, Buffs());
        // The position before the drag is kept to prove that a drop on an empty cell puts the buff
        // back where it started.
        var start = BattleModel.BattleBuffs.BuffInstances[0].transform.position;

        TestEnv.Do("tap ManaBuff");
        Assert.Equal("Fills a warrior's mana for a special attack.", GameObject.Find("BuffDescription").GetComponent<Text>().text);
        TestEnv.Do("drag ManaBuff 3x3");
        Assert.Equal(start, BattleModel.BattleBuffs.BuffInstances[0].transform.position);

        TestEnv.Do("drag ManaBuff Knight");
        Assert.Equal(1, Warrior("Knight").Stats.Mana);
        Assert.Empty(Buffs());

        // The Knight now has no room for mana, so the added mana buff is not used and stays in the
        // tray.
        TestEnv.Do("AddBuff Mana", "drag ManaBuff Knight");
        Assert.Equal(new[] { "ManaBuff" }, Buffs());
    }

    [Fact]
    public void HealStatAndDamageBuffsWork()
    {
        TestEnv.StartBattle("1Forest");
        var knight = Warrior("Knight");
        var goblin = Warrior("Goblin-5x1");
        // Setting health to 100 gives a known base. The expected heal is MaxHealth / 4 in integer
        // division, so a maximum of 150 would add 37.
        knight.Stats.Health = 100;
        int range = knight.Stats.MovementRange;

        TestEnv.Do("AddBuff Health", "drag HealthBuff Knight", "AddBuff Move", "drag MoveBuff Knight", "AddBuff Bomb", "drag BombBuff Goblin-5x1");
        Assert.Equal(100 + knight.Stats.MaxHealth / 4, knight.Stats.Health);
        Assert.Equal(range + 1, knight.Stats.MovementRange);
        Assert.Equal(goblin.Stats.MaxHealth - 150, goblin.Stats.Health);
        // The three added buffs are used up. Only the mana buff the battle started with is left.
        Assert.Equal(new[] { "ManaBuff" }, Buffs());
    }

    [Fact]
    public void AFrozenEnemySkipsItsTurnAndPoisonHurtsEachTurn()
    {
        TestEnv.StartBattle("1Forest");
        var frozen = Warrior("Goblin-5x1");
        var poisoned = Warrior("Goblin-6x3");
        TestEnv.Do("AddBuff Freeze", "drag FreezeBuff Goblin-5x1", "AddBuff Poison", "drag PoisonBuff Goblin-6x3");
        Assert.True(frozen.Stats.ActionsDisabled);

        // After one wait the frozen goblin has not moved and is no longer frozen, while poison has
        // taken 30 health from the other goblin.
        TestEnv.Do("wait 25");
        Assert.Equal(new GridPos { x = 5, y = 1 }, frozen.CurrentGridPos);
        Assert.False(frozen.Stats.ActionsDisabled);
        Assert.Equal(poisoned.Stats.MaxHealth - 30, poisoned.Stats.Health);

        // Three more waits raise the poison damage to 90 in all and leave no status effect, so the
        // poison has run out by then.
        TestEnv.Do("wait 25", "wait 25", "wait 25");
        Assert.Equal(poisoned.Stats.MaxHealth - 90, poisoned.Stats.Health);
        Assert.Empty(poisoned.Stats.StatusEffects);
    }

    [Fact]
    public void BuffsUnlockOnceTheirNodeIsCompleted()
    {
        TestEnv.StartBattle("1Forest");
        Assert.Equal(new[] { "ManaBuff" }, Buffs());

        TestEnv.Do("SetNodeCompleted node1");
        // EnterBattle starts the battle again without a reboot, so the health buff unlocked by
        // node1 now appears after the mana buff.
        TestEnv.EnterBattle("1Forest");
        Assert.Equal(new[] { "ManaBuff", "HealthBuff" }, Buffs());
    }

    [Fact]
    public void DefeatedEnemiesDropOnlyUnlockedBuffs()
    {
        TestEnv.StartBattle("0Tutorial", "node1");
        TestEnv.Do("SkipConversation");
        // The first enemy type's first drop is set to the health buff and the wave's first
        // destructable drop to the attack buff, so the test decides which buff each source gives.
        BattleModel.EnemyTypes[0].itemDropData[0] = new BattleItemDropData("healthbuff", 1f);
        BattleModel.GetCurrentWaveData().destructableDrops[0] = new BattleItemDropData("atkbuff", 1f);
        TestEnv.Do("UnlockAllBuffs", "drag Mage 3x3", "tap Mage", "tap 4x3", "tap Mage", "tap 4x3");
        // The Mage's two attacks on 4x3 leave an attack buff in the tray after the mana buff.
        Assert.Equal(new[] { "ManaBuff", "AtkBuff" }, Buffs());

        // With the health buff locked again, killing the goblin at 3x2, whose drop is that buff,
        // adds nothing to the tray.
        GameModel.UnlockedBuffs.Remove("healthbuff");
        Warrior("Goblin-3x2").Stats.Health = 1;
        TestEnv.Do("wait 25", "tap Knight", "drag Knight 2x2", "tap Knight", "tap 3x2");
        Assert.Equal(new[] { "ManaBuff", "AtkBuff" }, Buffs());
    }
}

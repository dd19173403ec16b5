/*
 * Holds a battle buff's modifiers and lets two buffs be added or subtracted into a new one, and
 * bundles an enemy's name, level and drop list for a battle. Both operators build the result from
 * attributes, the three percentages and movementRange only.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct BuffStruct{
    public Attributes attributes;
    [Range(0f, 1f)]public float healPercent;
    [Range(0f, 3f)]public int manaPoints;
    [Range(0f, 1f)]public float critPercent; // chance to crit
    [Range(0f, 1f)]public float attackPercent;
    [Range(0f, 1f)]public float defendPercent;
    public int damageAmount; // number of damage/heal
    public int movementRange;
    public StatusEffectValues[] statusEffect;

    // Damage animation for attack/spell
    public GameObject damageAnimation;
    
    /// <summary>
    /// Each percentage is clamped to 0..1, so crit 0.7 + 0.5 gives 1; healPercent, manaPoints,
    /// damageAmount, statusEffect and damageAnimation come out at their defaults.
    /// </summary>
    public static BuffStruct operator +(BuffStruct b1, BuffStruct b2){
        return new BuffStruct{
            attributes = (b1.attributes + b2.attributes),
            critPercent = Mathf.Clamp(b1.critPercent + b2.critPercent, 0f, 1f),
            attackPercent = Mathf.Clamp(b1.attackPercent + b2.attackPercent, 0f, 1f),
            defendPercent = Mathf.Clamp(b1.defendPercent + b2.defendPercent, 0f, 1f),
            movementRange = b1.movementRange + b2.movementRange
        };
    }

    /// <summary>
    /// Clamping here floors percentages at 0, so 1 - 0.5 gives 0.5 even if that 1 came from
    /// clamping 0.7 + 0.5.
    /// </summary>
    public static BuffStruct operator -(BuffStruct b1, BuffStruct b2){
        return new BuffStruct{
            attributes = (b1.attributes - b2.attributes),
            critPercent = Mathf.Clamp(b1.critPercent - b2.critPercent, 0f, 1f),
            attackPercent = Mathf.Clamp(b1.attackPercent - b2.attackPercent, 0f, 1f),
            defendPercent = Mathf.Clamp(b1.defendPercent - b2.defendPercent, 0f, 1f),
            movementRange = b1.movementRange - b2.movementRange
        };
    }

}

public struct EnemyBattleData {
    public string enemyName;
    public int enemyLevel;
    public List<BattleItemDropData> itemDropData;

    public EnemyBattleData(string enemyName, int enemyLevel, List<BattleItemDropData> itemDropData) {
        this.enemyName = enemyName;
        this.enemyLevel = enemyLevel;
        this.itemDropData = itemDropData;
    }
}

using System;
using System.Collections.Generic;

/// <summary>
/// What a warrior class brings: attribute split, ranges, multipliers and its enemy behaviour.
/// </summary>
[Serializable]
public class ClassAttributes
{
    public int baseAttributePoints;
    public Attributes attributeWeights;
    public int movementRange;
    public int attackRange;
    public float healthMultiplier = 1f;
    public float physicalDamageMultiplier = 1f;
    public float elementalDamageMultiplier = 1f;
    public float level2ElementalMultiplier = 1f;
    public float level3ElementalMultiplier = 1f;
    public float hateMultiplier = 1f;
    public bool usesTwoHandedWeapon;
    public EnemyHandler enemyHandler;
    public List<ElementalAttackPattern> elementalAttackPatterns = new List<ElementalAttackPattern>();
}

/// <summary>
/// A class of the warrior config, named by its id.
/// </summary>
[Serializable]
public class WarriorClassData
{
    public string id;
    public ClassAttributes classAttributes;
}

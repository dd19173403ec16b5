using UnityEngine;
using System;
using SimpleJSON;
using System.Collections.Generic;

#region struct definitions

[Serializable]
public struct Attributes {
    public int STR;
    public int SKL;
    public int CRG;
    public int WIS;
    public Attributes(int STR, int SKL, int CRG, int WIS) {
        this.STR = STR;
        this.SKL = SKL;
        this.CRG = CRG;
        this.WIS = WIS;
    }
    /// <summary>
    /// The fields are added one by one, so applying a buff and then removing the same buff gives
    /// back the starting attributes.
    /// </summary>
    public static Attributes operator +(Attributes a1, Attributes a2) {
        Attributes sum;
        sum.STR = a1.STR + a2.STR;
        sum.SKL = a1.SKL + a2.SKL;
        sum.CRG = a1.CRG + a2.CRG;
        sum.WIS = a1.WIS + a2.WIS;
        return sum;
    }
    public static Attributes operator-(Attributes a1, Attributes a2) {
        Attributes difference;
        difference.STR = a1.STR - a2.STR;
        difference.SKL = a1.SKL - a2.SKL;
        difference.CRG = a1.CRG - a2.CRG;
        difference.WIS = a1.WIS - a2.WIS;
        return difference;
    }
}

/// <summary>
/// Holds an area of effect defined for attacks facing right, plus the mirrored and rotated copies
/// used for the other three facings.
/// </summary>
public class ElementalAttackPattern {
    List<Vector2> _rightAoe;
    List<Vector2> _leftAoe;
    List<Vector2> _upAoe;
    List<Vector2> _downAoe;
    List<Vector2> _allAoe;

    public ElementalAttackPattern(bool canFlip, List<Vector2> aoeGridPoints) {
        CanFlip = canFlip;
        _rightAoe = aoeGridPoints;
        // The other facings are only built when flipping is allowed; otherwise they stay null and
        // every lookup falls back to the right-facing pattern.
        if (CanFlip) {
            _leftAoe = CreateLeftPattern();
            _upAoe = CreateUpPattern();
            _downAoe = CreateDownPattern();
            _allAoe = CreateAllPattern();
        }
    }

    public bool CanFlip { get; private set; }
    /// <summary>
    /// The direction is looked up as a cell inside each pattern. Left is checked first, so a cell
    /// that appears in more than one pattern resolves in the order left, right, up, down. A
    /// direction found in none of them gets the right-facing pattern.
    /// </summary>
    public List<Vector2> GetAoePattern(Vector2 direction) {
        if (CanFlip) {
            if (_leftAoe.Contains(direction)) {
                return _leftAoe;
            }
            if (_rightAoe.Contains(direction)) {
                return _rightAoe;
            }
            if (_upAoe.Contains(direction)) {
                return _upAoe;
            }
            if (_downAoe.Contains(direction)) {
                return _downAoe;
            }
        }
        return _rightAoe;
    }
    /// <summary>
    /// Left and right attacks share the same animation with no suffix; only up and down add one.
    /// </summary>
    public string GetDirectionSuffix(Vector2 direction) {
        if (CanFlip) {
            if(_leftAoe.Contains(direction) || _rightAoe.Contains(direction)) {
                return string.Empty;
            }
            if (_upAoe.Contains(direction)) {
                return "up";
            }
            if (_downAoe.Contains(direction)) {
                return "down";
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// With flipping, the result is all four facings joined together and can contain the same cell
    /// more than once, for example the origin or cells on the diagonal.
    /// </summary>
    public List<Vector2> GetAllAoeSquares() {
        return CanFlip ? _allAoe : _rightAoe;
    }
    private List<Vector2> CreateLeftPattern() {
        var leftPattern = new List<Vector2>();
        foreach (var point in _rightAoe) {
            // Mirrors across the vertical axis: a right-facing cell at (2, 1) becomes (-2, 1).
            leftPattern.Add(new Vector2(-point.x, point.y));
        }
        return leftPattern;
    }
    private List<Vector2> CreateUpPattern() {
        var upPattern = new List<Vector2>();
        foreach (var point in _rightAoe) {
            // Swaps the axes and negates the old x: the cell (2, 1) becomes (1, -2).
            upPattern.Add(new Vector2(point.y, -point.x));
        }
        return upPattern;
    }
    private List<Vector2> CreateDownPattern() {
        var downPattern = new List<Vector2>();
        foreach (var point in _rightAoe) {
            // Swaps the axes only: the cell (2, 1) becomes (1, 2).
            downPattern.Add(new Vector2(point.y, point.x));
        }
        return downPattern;
    }
    private List<Vector2> CreateAllPattern() {
        var allPattern = new List<Vector2>();
        allPattern.AddRange(_rightAoe);
        allPattern.AddRange(_leftAoe);
        allPattern.AddRange(_upAoe);
        allPattern.AddRange(_downAoe);
        return allPattern;
    }
}

/// <summary>
/// Battle stat factors.
/// </summary>
public class StatFactors {
    /// <summary>
    /// The HEALTH_FACTOR.
    /// </summary>
    public readonly int HEALTH_FACTOR;

    /// <summary>
    /// The mana level 2.
    /// </summary>
    public readonly int MANA_LEVEL_2;

    /// <summary>
    /// The mana level 3.
    /// </summary>
    public readonly int MANA_LEVEL_3;

    /// <summary>
    /// The physical damage factor.
    /// </summary>
    public readonly int PHYSICAL_DAMAGE_FACTOR;

    /// <summary>
    /// The elemental damage factor.
    /// </summary>
    public readonly int ELEMENTAL_DAMAGE_FACTOR;

    /// <summary>
    /// The critical factor.
    /// </summary>
    public readonly float CRITICAL_FACTOR;

    /// <summary>
    /// The counter factor.
    /// </summary>
    public readonly float COUNTER_FACTOR;

    /// <summary>
    /// The blocking factor.
    /// </summary>
    public readonly float BLOCK_FACTOR;

    /// <summary>
    /// The amount of damage reduced when blocking.
    /// </summary>
    public readonly float BLOCK_AMOUNT;

    /// <summary>
    /// The critical multiplier.
    /// </summary>
    public readonly float CRITICAL_MULTIPLIER;

    /// <summary>
    /// Initializes a new instance of the <see cref="StatFactors"/> class.
    /// </summary>
    /// <param name="health">Health.</param>
    /// <param name="manaLevel2">Mana level2.</param>
    /// <param name="manaLevel3">Mana level3.</param>
    /// <param name="physicalDamage">Physical damage.</param>
    /// <param name="elementalDamage">Elemental damage.</param>
    /// <param name="critical">Critical factor.</param>
    /// <param name="counter">Counter factor.</param>
    /// <param name="block">Block factor.</param>
    /// <param name="blockAmount">Block amount.</param>
    /// <param name="criticalMultiplier">Critical multiplier.</param>
    public StatFactors(int health, int manaLevel2, int manaLevel3, int physicalDamage, int elementalDamage, float critical, float counter, float block, float blockAmount, float criticalMultiplier) {
        // The values are copied as given, with no range checks.
        HEALTH_FACTOR = health;
        MANA_LEVEL_2 = manaLevel2;
        MANA_LEVEL_3 = manaLevel3;
        PHYSICAL_DAMAGE_FACTOR = physicalDamage;
        ELEMENTAL_DAMAGE_FACTOR = elementalDamage;
        CRITICAL_FACTOR = critical;
        COUNTER_FACTOR = counter;
        BLOCK_FACTOR = block;
        BLOCK_AMOUNT = blockAmount;
        CRITICAL_MULTIPLIER = criticalMultiplier;
    }
}

/// <summary>
/// Splits a warrior's attribute points across the four attributes by the class's percentage
/// weights.
/// </summary>
public class StatGenerator {
    public StatGenerator() {
    }

    public Attributes GenerateStats(int warriorLevel, ClassAttributes classAttributes) {
        // Example: at level 5 with 15 base points there are 20 points in total. A weight of 40 for
        // STR gives floor(0.40 * 20) = 8.
        var totalPoints = warriorLevel + classAttributes.baseAttributePoints;
        var weights = classAttributes.attributeWeights;
        // Each share is rounded down on its own, so the four results can add up to less than the
        // total points, even when the weights add up to 100.
        return new Attributes() {
            STR = Mathf.FloorToInt(weights.STR / 100f * totalPoints),
            WIS = Mathf.FloorToInt(weights.WIS / 100f * totalPoints),
            CRG = Mathf.FloorToInt(weights.CRG / 100f * totalPoints),
            SKL = Mathf.FloorToInt(weights.SKL / 100f * totalPoints)
        };
    }
}

[Serializable]
public class WarriorStats {
    /// <summary>
    /// The default level cap, used when no cap is passed to the constructor. The kill count is also
    /// capped at this value.
    /// </summary>
    public const int LEVEL_CAP = 10;

    StatFactors _statFactors;
    ClassAttributes _classAttributes;
    Attributes _baseAttributes;
    string _warriorName;

    /// <summary>
    /// Warrior level.
    /// </summary>
    int _warriorLevel;
    readonly int _warriorLevelCap;

    int _currentHealth;
    int _currentMana;
    BuffStruct _currentBuffs;

    /// <summary>
    /// The stat factors are read from the game model at construction time, so changes made to them
    /// later are not seen by this instance.
    /// </summary>
    public WarriorStats(string warriorName, ClassAttributes classAttributes, int warriorLevel, int levelCap = LEVEL_CAP) {
        WarriorName = warriorName;
        StatusEffects = new List<StatusEffectValues>();
        _statFactors = GameModel.StatFactors;
        _classAttributes = classAttributes;
        _warriorLevel = warriorLevel;
        _warriorLevelCap = levelCap;
        // Base attributes must be built before Reset, because Reset uses them to work out
        // MaxHealth.
        GenerateBaseAttributes();
        ElementalAttackPatterns = classAttributes.elementalAttackPatterns;

        var partyMembers = GameModel.PartyModel.ActivePartyMembers;
        // If no active party member has this name, Experience stays at 0. If several do, the last
        // one wins.
        foreach (var member in partyMembers) {
            if (member.name != warriorName) {
                continue;
            }
            Experience = member.experience;
        }
        Reset();
    }

    /// <summary>
    /// Gets or sets the status effects.
    /// </summary>
    /// <value>The status effects.</value>
    public List<StatusEffectValues> StatusEffects { get; set; }

    /// <summary>
    /// Gets the name of the warrior.
    /// </summary>
    /// <value>The name of the warrior.</value>
    public string WarriorName { get; private set; }

    /// <summary>
    /// Gets the elemental attack patterns.
    /// </summary>
    /// <value>The elemental attack patterns.</value>
    public List<ElementalAttackPattern> ElementalAttackPatterns { get; private set; }

    /// <summary>
    /// Gets the experience.
    /// </summary>
    /// <value>The experience.</value>
    public int Experience { get; private set; }

    /// <summary>
    /// Gets the kills.
    /// </summary>
    /// <value>The kills.</value>
    public int Kills { get; private set; }

    /// <summary> 
    /// Sets a value indicating whether warrior is able to take actions.
    /// </summary>
    /// <value><c>true</c> if actions disabled; otherwise, <c>false</c>.</value>
    public bool ActionsDisabled { get; set; }

    /// <summary>
    /// Gets the level.
    /// </summary>
    /// <value>The level.</value>
    public int Level {
        get {
            return _warriorLevel;
        }
        set {
            // Every level change, including a clamped one, rebuilds the base attributes, then puts
            // back the attribute buffs still held in _currentBuffs, so a later Debuff takes off only
            // what was added.
            _warriorLevel = Mathf.Clamp(value, 1, _warriorLevelCap);
            GenerateBaseAttributes();
            _baseAttributes += _currentBuffs.attributes;
        }
    }

    /// <summary>
    /// Gets the attack range.
    /// </summary>
    /// <value>The attack range.</value>
    public int AttackRange => _classAttributes.attackRange;

    /// <summary>
    /// Gets the hate multiplier.
    /// </summary>
    /// <value>The hate multiplier.</value>
    public float HateMultiplier => _classAttributes.hateMultiplier;

    /// <summary>
    /// Gets a value indicating whether this <see cref="WarriorStats"/> uses two-handed weapon.
    /// </summary>
    /// <value><c>true</c> if uses two-handed weapon; otherwise, <c>false</c>.</value>
    public bool UsesTwoHandedWeapon => _classAttributes.usesTwoHandedWeapon;

    /// <summary>
    /// Gets the hate levels.
    /// </summary>
    /// <value>The hate levels.</value>
    public Dictionary<WarriorView, int> HateLevels { get; private set; }

    /// <summary>
    /// Gets the current health.
    /// </summary>
    /// <value>The current health.</value>
    public int Health {
        get {
            return _currentHealth;
        }
        set {
            // Health is clamped against MaxHealth as it is now, so lowering courage or level does
            // not shrink the stored health until the next time it is set.
            _currentHealth = Mathf.Clamp(value, 0, MaxHealth);
        }
    }

    /// <summary>
    /// Gets the max health.
    /// </summary>
    /// <value>The max health.</value>
    public int MaxHealth => Mathf.Max(_baseAttributes.CRG, 1) * Mathf.RoundToInt(_statFactors.HEALTH_FACTOR * _classAttributes.healthMultiplier);

    /// <summary>
    /// Gets the current mana.
    /// </summary>
    /// <value>The current mana.</value>
    public int Mana {
        get {
            return _currentMana;
        }
        set {
            _currentMana = Mathf.Clamp(value, 0, MaxMana);
        }
    }

    /// <summary>
    /// Gets the max mana.
    /// </summary>
    /// <value>The max mana.</value>
    public int MaxMana {
        get {
            // The result depends on level only, not on WIS. With the editor defaults of 30 and 50,
            // levels up to 29 get 1, levels 30 to 49 get 2, and higher levels get 3.
            if (_warriorLevel < _statFactors.MANA_LEVEL_2) {
                return 1;
            }
            if (_warriorLevel < _statFactors.MANA_LEVEL_3) {
                return 2;
            }
            return 3;
        }
    }

    /// <summary>
    /// Gets the movement range.
    /// </summary>
    /// <value>The movement range.</value>
    public int MovementRange => _classAttributes.movementRange + _currentBuffs.movementRange;

    /// <summary>
    /// Gets the critical chance.
    /// </summary>
    /// <value>The critical chance.</value>
    public float CriticalChance => (_baseAttributes.SKL * _statFactors.CRITICAL_FACTOR) + _currentBuffs.critPercent;

    /// <summary>
    /// Gets the counter chance.
    /// </summary>
    /// <value>The counter chance.</value>
    public float CounterChance => (ActionsDisabled ? 0.0f : _baseAttributes.CRG * _statFactors.COUNTER_FACTOR);

    /// <summary>
    /// Gets the blocking chance.
    /// </summary>
    /// <value>The blocking chance.</value>
    public float BlockChance => (ActionsDisabled ? 0.0f : _baseAttributes.CRG * _statFactors.BLOCK_FACTOR);

    /// <summary>
    /// Gets the defense.
    /// </summary>
    /// <value>The defense.</value>
    public float Defense => 1 - _currentBuffs.defendPercent;

    /// <summary>
    /// Reset this instance.
    /// </summary>
    public void Reset() {
        // The buffs are reset first, so health is filled to the unbuffed MaxHealth.
        ResetBuffs();
        Health = MaxHealth;
        HateLevels = new Dictionary<WarriorView, int>();
    }

    /// <summary>
    /// Calculates the physical damage.
    /// </summary>
    /// <returns>The physical damage.</returns>
    public int CalculatePhysicalDamage() {
        float strDamage = (_baseAttributes.STR * (_statFactors.PHYSICAL_DAMAGE_FACTOR * _classAttributes.physicalDamageMultiplier));
        // Adds a random bonus from 0 up to the warrior's level.
        float levelDamage = UnityEngine.Random.value * _warriorLevel;
        float buffDamage = 1.0f + _currentBuffs.attackPercent;

        // Example: STR 8, factor 20 and multiplier 1 give 160. A level bonus of 3 and a 10% attack
        // buff give round(163 * 1.1) = 179.
        return Mathf.RoundToInt((strDamage + levelDamage) * buffDamage);
    }

    /// <summary>
    /// Calculates the elemental damage.
    /// </summary>
    /// <returns>The elemental damage.</returns>
    public int CalculateElementalDamage() {
        float modifier = _classAttributes.elementalDamageMultiplier;

        // The multiplier follows the mana currently held, not the maximum, so spending mana before
        // this call changes the result.
        if (Mana == 2) {
            modifier *= _classAttributes.level2ElementalMultiplier;
        } else if (Mana == 3) {
            modifier *= _classAttributes.level3ElementalMultiplier;
        }

        float wisDamage = (_baseAttributes.WIS * (_statFactors.ELEMENTAL_DAMAGE_FACTOR * modifier));
        // The random bonus here goes up to twice the level, compared with once the level for
        // physical damage.
        float levelDamage = UnityEngine.Random.value * (_warriorLevel * 2);
        float buffDamage = 1.0f + _currentBuffs.attackPercent;

        return Mathf.RoundToInt((wisDamage + levelDamage) * buffDamage);
    }

    /// <summary>
    /// Applies the buff.
    /// </summary>
    /// <param name="buffValues">The buff values.</param>
    public void ApplyBuff(BuffStruct buffValues) {
        // Attributes are changed before healing, so a courage buff raises MaxHealth before the
        // heal percentage is applied to it.
        _baseAttributes += buffValues.attributes;
        // The heal uses the clamped Health setter, so it never goes above MaxHealth.
        Health += Mathf.RoundToInt(MaxHealth * buffValues.healPercent);
        Mana += buffValues.manaPoints;
        _currentBuffs += buffValues;
    }

    /// <summary>
    /// Debuff the specified buff.
    /// </summary>
    /// <param name="buff">Buff values.</param>
    public void Debuff(BuffStruct buff) {
        // Only attributes and buff values are taken back. Health and mana gained from the buff are
        // kept.
        _baseAttributes -= buff.attributes;
        _currentBuffs -= buff;
    }

    /// <summary>
    /// Resets the buffs.
    /// </summary>
    public void ResetBuffs() {
        GenerateBaseAttributes();
        _currentBuffs = new BuffStruct();
    }

    /// <summary>
    /// Increments the experience.
    /// </summary>
    public void IncrementExperience(int amount, string reason) {
        // No experience is gained or reported once the warrior is at the cap.
        if (Level == _warriorLevelCap) {
            return;
        }
        Experience += amount;
        AppEvents.FireCurrencyEvent("xp", amount, Experience, reason);
        // At most one level is gained per call, even when the amount passes several thresholds.
        GenerateLevelFromExperience();
    }

    /// <summary>
    /// Increments the kills.
    /// </summary>
    public void IncrementKills() {
        // The count never goes above LEVEL_CAP, whatever the warrior's own level cap is.
        Kills = Mathf.Clamp(Kills + 1, 0, LEVEL_CAP);
    }

    /// <summary>
    /// Updates the hate.
    /// </summary>
    /// <param name="warrior">Warrior.</param>
    /// <param name="hate">Hate.</param>
    public void UpdateHate(WarriorView warrior, int hate) {
        // Hate builds up for each view. A negative value lowers the total, and the total is not
        // clamped.
        if (HateLevels.ContainsKey(warrior)) {
            HateLevels[warrior] += hate;
        } else {
            HateLevels.Add(warrior, hate);
        }
    }

    /// <summary>
    /// Generates the base attributes using the current level and class attributes.
    /// </summary>
    private void GenerateBaseAttributes() {
        StatGenerator generator = new StatGenerator();
        _baseAttributes = generator.GenerateStats(_warriorLevel, _classAttributes);
    }

    private void GenerateLevelFromExperience() {
        var threshold = BattleUtils.CalculateLevelExperienceThreshold(Level);

        // Example: with a threshold of 100 and 130 experience, the warrior goes up one level and
        // keeps 30.
        if (Experience < threshold || Level == _warriorLevelCap) {
            return;
        }

        var overflow = Experience - threshold;
        Level += 1;
        // Reaching the cap sets experience to 0 instead of keeping the overflow.
        Experience = Level < _warriorLevelCap ? (int)overflow : 0;
    }
}
#endregion

[System.Serializable]
public class StatusEffectValues {
    public StatusEffect type;
    public float potency;
    public GameObject animationPrefab;
    /// <summary>
    /// The default duration is 1.
    /// </summary>
    public int duration = 1;
    public string statusTextOnDrop;
    public Color statusTextColor;
    public string spineAnimationOnDrop;
    public string spineAnimationWhileActive;

    public GameObject AnimationInstance { get; set; }
}

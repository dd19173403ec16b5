using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Battle model.
/// </summary>
public static class BattleModel {

    #region private variables
    /// <summary>
    /// The waves.
    /// </summary>
    private static List<WaveData> _waves = new List<WaveData>();
    private static float _battleStartTime;
    private static float _waveStartTime;
    public static List<HighlightTileView> Highlights = new List<HighlightTileView>();
    #endregion

    #region properties
    /// <summary>
    /// Gets or sets the columns.
    /// </summary>
    /// <value>The columns.</value>
    public static int Columns { get; set; }
    /// <summary>
    /// Gets or sets the rows.
    /// </summary>
    /// <value>The rows.</value>
    public static int Rows { get; set; }
    /// <summary>
    /// Gets the battle identifier.
    /// </summary>
    /// <value>The battle identifier.</value>
    public static string BattleId { get; private set; }
    /// <summary>
    /// Gets the node identifier.
    /// </summary>
    /// <value>The node identifier.</value>
    public static string NodeId { get; private set; }
    /// <summary>
    /// Gets or sets the type of the enemies.
    /// </summary>
    /// <value>The type of the enemies.</value>
    public static List<EnemyBattleData> EnemyTypes { get; set; }
    /// <summary>
    /// Gets or sets the party stats list.
    /// </summary>
    /// <value>The party stats list.</value>
    public static List<WarriorStats> PartyStatsList { get; set; }
    /// <summary>
    /// Gets or sets the players.
    /// </summary>
    /// <value>The players.</value>
    public static List<WarriorView> Players { get; set; }
    /// <summary>
    /// Gets or sets the enemies.
    /// </summary>
    /// <value>The enemies.</value>
    public static List<WarriorView> Enemies { get; set; }
    /// <summary>
    /// Gets or sets the battle environment.
    /// </summary>
    /// <value>The battle environment.</value>
    public static string BattleEnvironment { get; set; }
    /// <summary>
    /// Gets or sets the battle environment view.
    /// </summary>
    /// <value>The battle environment view.</value>
    public static IBattleEnvironmentView BattleEnvironmentView { get; set; }
    /// <summary>
    /// Gets or sets the current selected warrior.
    /// </summary>
    /// <value>The current selected warrior.</value>
    public static WarriorView CurrentSelectedWarrior { get; set; }
    /// <summary>
    /// Gets or sets the battle resources.
    /// </summary>
    /// <value>The battle resources.</value>
    public static BattleResources BattleResources { get; set; }
    /// <summary>
    /// Gets the current wave.
    /// </summary>
    /// <value>The current wave.</value>
    public static int CurrentWave { get; private set; }
    /// <summary>
    /// Gets the total number of waves.
    /// </summary>
    /// <value>The total waves.</value>
    public static int TotalWaves => _waves.Count;
    /// <summary>
    /// Gets or sets the grid controller.
    /// </summary>
    /// <value>The grid controller.</value>
    public static GridController GridController { get; set; }
    /// <summary>
    /// Gets or sets the battle buffs.
    /// </summary>
    /// <value>The battle buffs.</value>
    public static BattleBuffs BattleBuffs { get; private set; }
    /// <summary>
    /// Gets or sets the gold earned.
    /// </summary>
    /// <value>The gold earned.</value>
    public static int GoldEarned { get; set; }
    /// <summary>
    /// Gets or sets the gold to revive.
    /// </summary>
    /// <value>The gold to revive.</value>
    public static int GoldToRevive { get; set; }
    /// <summary>
    /// Gets a value indicating whether this instance has rewards.
    /// </summary>
    /// <value><c>true</c> if this instance has rewards; otherwise, <c>false</c>.</value>
    public static bool HasRewards { get; private set; }
    /// <summary>
    /// Gets the fight instance identifier.
    /// </summary>
    /// <value>The fight instance identifier.</value>
    public static string FightInstanceId { get; private set; }
    /// <summary>
    /// Gets or sets the player moves remaining.
    /// </summary>
    /// <value>The player moves remaining.</value>
    public static int PlayerMovesRemaining { get; set; }
    #endregion

    #region public methods

    /// <summary>
    /// Initialise the specified battleId and nodeId.
    /// </summary>
    /// <param name="battleId">Battle identifier.</param>
    /// <param name="nodeId">Node identifier.</param>
    /// <param name="hasRewards">If set to <c>true</c> has rewards.</param>
    public static void Initialise(string battleId, string nodeId, bool hasRewards) {
        BattleId = battleId;
        NodeId = nodeId;
        BattleBuffs = new BattleBuffs();
        PartyStatsList = new List<WarriorStats>();
        HasRewards = hasRewards;
        CurrentWave = 0;
        GoldEarned = 0;
        // This runs after PartyStatsList has been replaced, so it only clears the warrior views
        // and resets no stats; stats for the party are added later by CreatePlayerStats.
        ResetWarriors();
        _waves = new List<WaveData>();
        // The battle clock and the first wave's clock start together, so both durations measure
        // from this call until a wave is advanced or reset.
        _battleStartTime = _waveStartTime = Time.realtimeSinceStartup;
        // A fresh identifier is made on every call, so re-initialising the same battle gives a new
        // fight instance.
        FightInstanceId = AppUtils.GenerateTimestamp();
    }

    /// <summary>
    /// Increments the wave.
    /// </summary>
    public static void IncrementWave() {
        // CurrentWave is not bounded here, so advancing past the last wave makes
        // GetCurrentWaveData throw.
        CurrentWave++;
        _waveStartTime = Time.realtimeSinceStartup;
        // Only the view lists are cleared, so party health, hate and buffs carry over into the
        // next wave.
        ClearCurrentWarriors();
    }

    /// <summary>
    /// Resets the waves.
    /// </summary>
    public static void ResetWaves() {
        // Unlike IncrementWave, this also resets every party member's stats, restoring full health
        // and clearing hate and buffs. The battle start time is kept, so GetBattleDuration still
        // counts from Initialise.
        CurrentWave = 0;
        _waveStartTime = Time.realtimeSinceStartup;
        ResetWarriors();
    }

    /// <summary>
    /// Adds the wave.
    /// </summary>
    /// <param name="data">Data.</param>
    public static void AddWave(WaveData data) {
        _waves.Add(data);
    }

    /// <summary>
    /// Gets the current wave data.
    /// </summary>
    /// <returns>The current wave data.</returns>
    public static WaveData GetCurrentWaveData() {
        // Any failure to index the wave list, such as no waves being added or CurrentWave being
        // past the end, is reported as ArgumentOutOfRangeException.
        try {
            return _waves[CurrentWave];
        }
        catch {
            throw new System.ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Clears the current warriors.
    /// </summary>
    public static void ClearCurrentWarriors() {
        // New lists are assigned instead of clearing the old ones, so any caller still holding the
        // previous lists keeps its contents.
        Players = new List<WarriorView>();
        Enemies = new List<WarriorView>();
    }

    /// <summary>
    /// Resets the warriors.
    /// </summary>
    public static void ResetWarriors() {
        ClearCurrentWarriors();
        foreach (WarriorStats warrior in PartyStatsList) {
            warrior.Reset();
        }
    }

    /// <summary>
    /// This appends to PartyStatsList without clearing it, so it should run once after Initialise;
    /// a second call adds each active member again.
    /// </summary>
    public static void CreatePlayerStats() {
        foreach (PartyMember member in GameModel.PartyModel.ActivePartyMembers) {
            PartyStatsList.Add(new WarriorStats(member.name, GameModel.GetWarrior(member.name).ClassAttributes, member.currentLevel));
        }
    }

    /// <summary>
    /// Gets the battle duration.
    /// </summary>
    /// <returns>The battle duration.</returns>
    public static float GetBattleDuration() {
        // The value is in real seconds since Initialise and is not affected by Time.timeScale, so
        // pausing the game through the time scale does not stop it.
        return Time.realtimeSinceStartup - _battleStartTime;
    }

    /// <summary>
    /// Gets the wave duration.
    /// </summary>
    /// <returns>The wave duration.</returns>
    public static float GetWaveDuration() {
        // The value is in real seconds since the last Initialise, IncrementWave or ResetWaves.
        return Time.realtimeSinceStartup - _waveStartTime;
    }
    #endregion
}

/// <summary>
/// Holds one possible drop and its chance, exactly as read from the battle config.
/// </summary>
public struct BattleItemDropData {
    public string dropName;
    public float dropChance;
    public BattleItemDropData(string dropName, float dropChance) {
        this.dropName = dropName;
        this.dropChance = dropChance;
    }
}

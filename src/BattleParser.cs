/*
 * Reads a battle's JSON config text with SimpleJSON and writes the results into the static
 * BattleModel. The parsed root is kept in the config field, which every private step reads.
 * ParseBattleConfig runs the steps in a fixed order. Initialise resets the model and replaces its
 * wave list. Grid size is read before the waves, because ParseGridMatrix sizes each matrix from
 * BattleModel.Columns and Rows. Each parsed wave is then appended with AddWave, so waves keep
 * their order from the JSON array.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System;

using WarriorConfig;
/// <summary>
/// Battle parser.
/// </summary>
public class BattleParser {
    /// <summary>
    /// The config.
    /// </summary>
    JSONNode config;

    #region public methods
    /// <summary>
    /// Parses the battle config.
    /// </summary>
    /// <param name="data">Data.</param>
    /// <param name="mapNodeId">Map node identifier.</param>
    public void ParseBattleConfig(string data, string mapNodeId) {
        config = JSON.Parse(data);
        // A missing "hasRewards" key counts as true; only an explicit value goes through AsBool.
        var hasRewards = config["hasRewards"] == null ? true : config["hasRewards"].AsBool;
        // Initialise must come first, because it replaces the wave list; any wave added before
        // this call would be discarded.
        BattleModel.Initialise(config["id"], mapNodeId, hasRewards);
        ParseGridSize();
        ParseEnvironment();
        ParseEnemies();
        ParseWaves();
    }
    #endregion

    #region private methods

    /// <summary>
    /// Parses the size of the grid.
    /// </summary>
    private void ParseGridSize() {
        // This must run before ParseWaves, since the grid matrices are built to these column and
        // row counts.
        JSONClass gridSize = config["size"].AsObject;
        BattleModel.Columns = gridSize["columns"].AsInt;
        BattleModel.Rows = gridSize["rows"].AsInt;
    }

    /// <summary>
    /// Parses the environment.
    /// </summary>
    private void ParseEnvironment() {
        BattleModel.BattleEnvironment = config["environment"];
    }

    /// <summary>
    /// Parses the enemies.
    /// </summary>
    private void ParseEnemies() {
        List<EnemyBattleData> enemies = new List<EnemyBattleData>();
        JSONArray enemyData = config["enemies"].AsArray;
        for (int i = 0; i < enemyData.Count; i++) {
            JSONClass enemy = enemyData[i].AsObject;
            // Each enemy's "items" array becomes its own drop list, so two entries with the same
            // name still get separate lists.
            enemies.Add(new EnemyBattleData(enemy["name"], enemy["level"].AsInt, ParseEnemyItemDrops(enemy["items"].AsArray))); 
        }
        BattleModel.EnemyTypes = enemies;
    }

    /// <summary>
    /// Parses the enemy item drops.
    /// </summary>
    /// <returns>The enemy item drops.</returns>
    /// <param name="itemDrops">Item drops.</param>
    private List<BattleItemDropData> ParseEnemyItemDrops(JSONArray itemDrops) {
        var drops = new List<BattleItemDropData>();
        for (int i = 0; i < itemDrops.Count; i++) {
            JSONClass drop = itemDrops[i].AsObject;
            drops.Add(new BattleItemDropData(drop["name"], drop["dropChance"].AsFloat)); 
        }
        return drops;
    }

    /// <summary>
    /// Parses the waves.
    /// </summary>
    private void ParseWaves() {
        JSONArray waveData = config["waves"].AsArray;
        for (int i = 0; i < waveData.Count; ++i) {
            var wave = waveData[i];
            // The breakables node is read once and used for both the matrix and the drop list
            // below.
            var breakables = wave["breakables"];
            var data = new WaveData {
                floorMatrix = ParseGridMatrix(wave["floorMatrix"].AsArray),
                wallsMatrix = ParseGridMatrix(wave["wallsMatrix"].AsArray),
                trapsMatrix = ParseGridMatrix(wave["trapsMatrix"].AsArray),
                breakablesMatrix = ParseGridMatrix(breakables["matrix"].AsArray),
                playerWarriorsMatrix = ParseGridMatrix(wave["playerWarriorsMatrix"].AsArray),
                enemyWarriorsMatrix = ParseGridMatrix(wave["enemyWarriorsMatrix"].AsArray),
                borderLayout = wave["borders"].AsInt,
                initialTurn = ParseInitialTurn(wave["initialTurn"].Value)
            };

            // The drop list is parsed only when the wave has a breakables node.
            if(breakables != null) {
                data.destructableDrops = ParseBreakables(breakables, data);
            }

            BattleModel.AddWave(data);
        }
    }

    /// <summary>
    /// Turns the "drops" array into name and dropChance pairs, the same shape as the enemy item
    /// drops.
    /// </summary>
    private List<BattleItemDropData> ParseBreakables(JSONNode breakableData, WaveData waveData) {
        var result = new List<BattleItemDropData>();
        var drops = breakableData["drops"].AsArray;
        for(int i = 0; i < drops.Count; i++) {
            var dropData = drops[i];
            var name = dropData["name"];
            float dropChance = dropData["dropChance"].AsFloat;
            result.Add(new BattleItemDropData(name, dropChance));
        }
        return result;
    }

    /// <summary>
    /// Parses the grid matrix.
    /// </summary>
    /// <returns>The grid matrix.</returns>
    /// <param name="matrixData">Matrix data.</param>
    int[][] ParseGridMatrix(JSONArray matrixData) {
        // The matrix is indexed [row][column]. For example, with 2 rows and 3 columns it builds
        // two arrays of three ints each, filled from matrixData[i][j]. JSON entries beyond those
        // counts are ignored.
        int columns = BattleModel.Columns;
        int rows = BattleModel.Rows;
        int[][] rowMatrices = new int[rows][];
        for (int i = 0; i < rows; i++) {
            rowMatrices[i] = new int[columns];
            for (int j = 0; j < columns; j++) {
                rowMatrices[i][j] = matrixData[i][j].AsInt;
            }
        }
        return rowMatrices;
    }

    /// <summary>
    /// Parses the initial turn.
    /// </summary>
    /// <returns>The initial turn.</returns>
    /// <param name="initialTurn">Initial turn.</param>
    InitialTurn ParseInitialTurn(string initialTurn) {
        // An empty or missing value falls back to Random. Any other value must match an
        // InitialTurn name exactly, because Enum.Parse is case-sensitive here and throws
        // ArgumentException for an unknown name.
        if (string.IsNullOrEmpty(initialTurn)) {
            return InitialTurn.Random;
        }
        return (InitialTurn)System.Enum.Parse(typeof(InitialTurn), initialTurn);
    }
    #endregion
}

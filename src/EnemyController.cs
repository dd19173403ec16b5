/*
 * Runs the enemy side of a battle turn. The constructor and each ProcessEnemyTurns call give a
 * handler to any enemy in BattleModel.Enemies that lacks one, choosing the kind from that
 * warrior's class attributes and initializing it with the grid. ProcessEnemyTurns then shuffles a
 * copy of the active enemies and has each handler act against the players still alive; with no
 * active enemies it fires a PLAY_ANIMS combat event instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyController {

    private List<WarriorView> _playerList;
    private GridView _gridView;
    /// <summary>
    /// One handler per enemy view, created once and reused on later turns.
    /// </summary>
    private Dictionary<WarriorView, IEnemyHandler> _enemyHandlers = new Dictionary<WarriorView, IEnemyHandler>();

    public EnemyController(GridView gridView) {
        _playerList = BattleModel.Players;
        _gridView = gridView;

        UpdateEnemies();
    }

    private void UpdateEnemies() {
        foreach (WarriorView warrior in BattleModel.Enemies) {
            // Skipping enemies already mapped keeps Add from throwing on a duplicate key and keeps
            // the existing handler.
            if (_enemyHandlers.ContainsKey(warrior)) continue;

            IEnemyHandler enemyHandler = CreateEnemyHandler(GameModel.GetWarrior(warrior.Stats.WarriorName).ClassAttributes.enemyHandler);
            _enemyHandlers.Add(warrior, enemyHandler);
            enemyHandler.Init(warrior, _gridView);
        }
    }

    private IEnemyHandler CreateEnemyHandler(EnemyHandler enemyHandler) {
        switch (enemyHandler) {
            case EnemyHandler.Wolf: return new WolfHandler();
            case EnemyHandler.WolfBoss: return new BossWolfHandler();
            // Any value other than Wolf and WolfBoss gets the basic handler.
            default: return new BasicEnemyHandler();
        }
    }

    public void ProcessEnemyTurns(List<WarriorView> activeEnemies) {
        UpdateEnemies();
        CustomLog.Log(CustomLogType.BATTLE, "ProcessEnemyTurns");

        if (activeEnemies.Count == 0) {
            SystemModel.EventManager.TriggerEvent(new CombatEvent(CombatEventEnum.PLAY_ANIMS, null));
        } else {
            List<WarriorView> toProcessEnemies = RandomlySortEnemies(activeEnemies);

            foreach (WarriorView ee in toProcessEnemies) {
                // Recomputed for each enemy because an earlier enemy's action may bring a player
                // to zero health; once none are left, the remaining enemies do nothing.
                List<WarriorView> remainingPlayerList = GetAliveWarriors(_playerList);

                if (remainingPlayerList.Count <= 0) continue;

                // Each active enemy must be in BattleModel.Enemies, or this lookup throws
                // KeyNotFoundException.
                _enemyHandlers[ee].PerformAction(remainingPlayerList);
            }
        }
    }

    private List<WarriorView> RandomlySortEnemies(List<WarriorView> activeEnemies) {
        CustomLog.Log(CustomLogType.BATTLE, "RandomlySortEnemies");

        // A Fisher-Yates shuffle of a copy: each position swaps with itself or an earlier one, so
        // every order is equally likely, and the caller's list keeps its order.
        activeEnemies = new List<WarriorView>(activeEnemies);
        for (int i = activeEnemies.Count - 1; i > 0; i--) {
            int randomIndex = Random.Range(0, i + 1);
            WarriorView temp = activeEnemies[i];
            activeEnemies[i] = activeEnemies[randomIndex];
            activeEnemies[randomIndex] = temp;
        }

        return activeEnemies;
    }

    private List<WarriorView> GetAliveWarriors(List<WarriorView> warriorList) {
        CustomLog.Log(CustomLogType.BATTLE, "GetAliveWarriors");
        List<WarriorView> alivePlayers = new List<WarriorView>();

        foreach (WarriorView player in warriorList) {
            if (player.Stats.Health > 0) {
                alivePlayers.Add(player);
            }
        }

        return alivePlayers;
    }
}

/*
 * Runs each enemy's turn by raising MoveWarriorEvent and AttackWarriorEvent through the
 * EventManager rather than moving or attacking directly. BasicEnemyHandler picks a target, moves
 * to the reachable tile that brings it closest (if the warrior's footprint fits there), then
 * attacks if the target is in range and sight. WolfHandler keeps that behaviour as it is.
 * BossWolfHandler never moves: it alternates between marking tiles and striking, keeping the
 * marked tiles on the handler between turns. Init must run before PerformAction, since both
 * handlers read the warrior it stores.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An enemy that goes for the player it hates most, else the nearest: it attacks when the target
/// is in range and sight, otherwise moves as close as it can and attacks if it then reaches.
/// </summary>
public class BasicEnemyHandler : IEnemyHandler
{
    /// <summary>
    /// Set by Init and null until then.
    /// </summary>
    protected WarriorView Warrior;
    protected GridView GridView;

    public void Init(WarriorView warrior, GridView gridView)
    {
        Warrior = warrior;
        GridView = gridView;
    }

    public virtual void PerformAction(List<WarriorView> players)
    {
        WarriorView target = ChooseTarget(players);
        if (!CanAttack(target))
        {
            MoveToward(target);
        }
        // Checked again after MoveToward, so an attack follows only if the target is in reach and
        // sight from where the warrior then stands.
        if (CanAttack(target))
        {
            SystemModel.EventManager.TriggerEvent(new AttackWarriorEvent(Warrior, target.CurrentGridPos));
        }
    }

    protected WarriorView ChooseTarget(List<WarriorView> players)
    {
        WarriorView target = null;
        // Starting at 0 means only strictly positive hate picks a target, and ties keep the first
        // player listed: hate {A:3, B:3} gives A. With no positive hate, the nearest player wins,
        // again ties going to the first.
        int mostHate = 0;
        foreach (var player in players)
        {
            int hate;
            if (Warrior.Stats.HateLevels.TryGetValue(player, out hate) && hate > mostHate)
            {
                mostHate = hate;
                target = player;
            }
        }
        if (target != null)
        {
            return target;
        }
        foreach (var player in players)
        {
            if (target == null || CombatController.Distance(Warrior, player) < CombatController.Distance(Warrior, target))
            {
                target = player;
            }
        }
        return target;
    }

    protected bool CanAttack(WarriorView target)
    {
        return CombatController.Distance(Warrior, target) <= Warrior.Stats.AttackRange && InSight(Warrior.CurrentGridPos, target.CurrentGridPos);
    }

    /// <summary>
    /// No wall that blocks sight stands on the straight line between the two tiles.
    /// </summary>
    private static bool InSight(GridPos from, GridPos to)
    {
        var walls = BattleModel.GridController.GetMatrixByType(MatrixType.WALL_MATRIX);
        // Samples four points per tile along the longer axis, skipping both ends so the two
        // warriors' own tiles are never tested: (0,0) to (2,1) gives 8 steps, sampling i = 1 to 7.
        int steps = Mathf.Max(Mathf.Abs(to.x - from.x), Mathf.Abs(to.y - from.y)) * 4;
        for (int i = 1; i < steps; i++)
        {
            int x = Mathf.RoundToInt(from.x + (to.x - from.x) * (float)i / steps);
            int y = Mathf.RoundToInt(from.y + (to.y - from.y) * (float)i / steps);
            // The matrices are indexed by row first, then column.
            var wall = walls[y][x] as WallTileView;
            if (wall != null && wall.BlocksLineOfSight)
            {
                return false;
            }
        }
        return true;
    }

    private void MoveToward(WarriorView target)
    {
        var grid = BattleModel.GridController;
        int range = Warrior.Stats.MovementRange;
        var area = GridUtils.CalculateGridArea(Warrior.CurrentGridPos, GridUtils.CalculateBreadth(range), range, grid.GridBounds);
        // Starts at the current tile and distance; only a strictly closer tile that fits replaces
        // it. If none does, the warrior stays and no move event is raised.
        GridPos best = Warrior.CurrentGridPos;
        int bestDistance = CombatController.Distance(Warrior, target);
        foreach (var tile in grid.CalculateTilesFromSubSection(area, Warrior.CurrentGridPos, range))
        {
            // The distance to the target the warrior would have if it stood on this tile.
            int distance = CombatController.Distance(Warrior, tile, target);
            if (distance < bestDistance && Fits(tile))
            {
                best = tile;
                bestDistance = distance;
            }
        }
        if (best.x != Warrior.CurrentGridPos.x || best.y != Warrior.CurrentGridPos.y)
        {
            SystemModel.EventManager.TriggerEvent(new MoveWarriorEvent(Warrior, best));
        }
    }

    /// <summary>
    /// Every tile of the warrior's footprint at the origin is on the board and free of others.
    /// </summary>
    private bool Fits(GridPos origin)
    {
        var warriors = BattleModel.GridController.GetMatrixByType(MatrixType.WARRIOR_MATRIX);
        var walls = BattleModel.GridController.GetMatrixByType(MatrixType.WALL_MATRIX);
        var breakables = BattleModel.GridController.GetMatrixByType(MatrixType.BREAKABLE_MATRIX);
        foreach (var tile in CombatController.Footprint(Warrior, origin))
        {
            // A footprint tile past the last column or row does not fit.
            if (tile.x >= BattleModel.Columns || tile.y >= BattleModel.Rows)
            {
                return false;
            }
            var occupant = warriors[tile.y][tile.x];
            // The warrior's own tiles count as free, so it may shift onto tiles it already covers.
            if ((occupant != null && occupant != (ITileView)Warrior) || walls[tile.y][tile.x] != null || breakables[tile.y][tile.x] != null)
            {
                return false;
            }
        }
        return true;
    }
}

/// <summary>
/// A wolf: the basic behaviour over its two-tile footprint.
/// </summary>
public class WolfHandler : BasicEnemyHandler
{
}

/// <summary>
/// The wolf boss does not move: one turn it marks the tiles round its target, the next it strikes
/// every player still on them.
/// </summary>
public class BossWolfHandler : BasicEnemyHandler
{
    /// <summary>
    /// Null means the next turn marks tiles; otherwise a strike is pending on these tiles.
    /// </summary>
    private List<GridPos> _markedTiles;

    public override void PerformAction(List<WarriorView> players)
    {
        if (_markedTiles == null)
        {
            WarriorView target = ChooseTarget(players);
            _markedTiles = new List<GridPos>();
            // A 3×3 square round the target, clipped to the board: a target at (0,0) marks only 4
            // tiles.
            for (int x = target.CurrentGridPos.x - 1; x <= target.CurrentGridPos.x + 1; x++)
            {
                for (int y = target.CurrentGridPos.y - 1; y <= target.CurrentGridPos.y + 1; y++)
                {
                    if (x >= 0 && y >= 0 && x < BattleModel.Columns && y < BattleModel.Rows)
                    {
                        _markedTiles.Add(new GridPos { x = x, y = y });
                    }
                }
            }
            GridView.floorContainerView.HighlightBossTiles(_markedTiles, TileTypeEnum.AOEHighlight);
            BattleUtils.LogBattleEvent(string.Format("{0} prepares to pounce!", Warrior.name));
            return;
        }
        foreach (var player in players)
        {
            // GridPos is a struct, so Contains compares x and y; only a player's CurrentGridPos is
            // tested.
            if (_markedTiles.Contains(player.CurrentGridPos))
            {
                SystemModel.EventManager.TriggerEvent(new AttackWarriorEvent(Warrior, player.CurrentGridPos));
            }
        }
        // Clearing the marks makes the following turn mark again.
        GridView.floorContainerView.ResetBossHighlights();
        _markedTiles = null;
    }
}

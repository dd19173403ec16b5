/*
 * Applies a turn's actions to the grid in BattleModel.GridController. Moves rewrite the warrior
 * matrix and walkability for every tile a warrior covers. Attacks work out damage and queue
 * animations on the shared CombatAnimationController, which plays nothing until its PlayAnimations
 * is called. Defeats clear the grid and pay out gold and drops. The _attacker field carries the
 * last striker from ProcessAttack into a later ProcessDefeat that is given no attacker. The static
 * Footprint and Distance serve both movement and range checks.
 */
using System.Collections.Generic;
using PathFinding;
using UnityEngine;

/// <summary>
/// Carries out moves and attacks on the grid by WarriorStats' rules and queues their animations.
/// </summary>
public class CombatController
{
    /// <summary>
    /// Seconds per tile of a run, so a move lasts STEP_TIME times the number of steps; a five-node
    /// path takes 4 × 0.15 = 0.6 s.
    /// </summary>
    private const float STEP_TIME = 0.15f;

    private readonly BattleUIView _battleUIView;
    private readonly CombatAnimationController _animationController;
    /// <summary>
    /// Set in ProcessAttack and switched to the target on a counter; ProcessDefeat falls back to it
    /// when handed a null attacker.
    /// </summary>
    private WarriorView _attacker;

    public CombatController(BattleUIView battleUIView, CombatAnimationController animationController)
    {
        _battleUIView = battleUIView;
        _animationController = animationController;
    }

    /// <summary>
    /// The tiles a warrior covers: one, two for a wolf, three by two for the wolf boss.
    /// </summary>
    public static List<GridPos> Footprint(WarriorView warrior, GridPos origin)
    {
        // The origin is the top-left tile and the footprint extends right and down; a wolf boss at
        // 4x2 covers columns 4 to 6 on rows 2 and 3. Basic and any other handler keep one tile.
        int width = 1, height = 1;
        // The size comes from the warrior's class in GameModel, looked up by its WarriorName.
        switch (GameModel.GetWarrior(warrior.Stats.WarriorName).ClassAttributes.enemyHandler)
        {
            case EnemyHandler.Wolf: width = 2; break;
            case EnemyHandler.WolfBoss: width = 3; height = 2; break;
        }
        List<GridPos> tiles = new List<GridPos>();
        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
                tiles.Add(new GridPos { x = origin.x + x, y = origin.y + y });
        return tiles;
    }

    public void ProcessMove(WarriorView warrior, GridPos target)
    {
        GridController grid = BattleModel.GridController;
        GridPos start = warrior.CurrentGridPos;
        // The path is found before anything changes, so an empty path leaves the grid and the
        // warrior untouched.
        List<INode> path = grid.GetPathFor(new GridSubSection { startPos = start, endPos = target });
        if (path.Count == 0)
            return;

        // The start footprint is freed before the target footprint is taken, so a multi-tile
        // warrior moving onto tiles it already covers keeps them marked as occupied.
        ITileView[][] warriors = grid.GetMatrixByType(MatrixType.WARRIOR_MATRIX);
        foreach (GridPos tile in Footprint(warrior, start))
        {
            // Matrices are indexed by row, then column, so y comes first.
            warriors[tile.y][tile.x] = null;
            grid.SetTileAsWalkable(tile, true);
        }
        foreach (GridPos tile in Footprint(warrior, target))
        {
            warriors[tile.y][tile.x] = warrior;
            grid.SetTileAsWalkable(tile, false);
        }
        warrior.MoveAlongPath(path);

        List<Vector3> positions = new List<Vector3>();
        // Nodes become local offsets: x grows to the right, and y is negated because grid rows
        // count downward while world y points up. Node (2,3) with TileSize 1 gives (2, -3, 0); Run
        // adds the parent's position to it.
        foreach (INode node in path)
            positions.Add(new Vector3(GameModel.TileSize * node.PosX, -GameModel.TileSize * node.PosY, 0));
        // A purely vertical move keeps the current facing.
        if (target.x != start.x)
            warrior.WarriorDirection = target.x < start.x ? WarriorDirection.WEST : WarriorDirection.EAST;
        ITileView[][] traps = grid.GetMatrixByType(MatrixType.TRAP_MATRIX);
        // Only the target tile is checked for a trap, so traps on tiles passed along the way do
        // not spring. The cast gives null for an empty cell.
        TrapTileView trap = traps[target.y][target.x] as TrapTileView;
        _animationController.QueueAnimations(new List<ICombatAnimationParams> { new MoveAnimationParams(warrior, positions, STEP_TIME, trap) });

        BattleUtils.LogBattleEvent(string.Format("{0} moves to {1}x{2}", warrior.name, target.x, target.y));
        if (trap != null)
        {
            BattleUtils.LogBattleEvent(string.Format("{0} springs a trap", warrior.name));
            // A one-shot trap springs only the first time it is stepped on.
            if (trap.IsOneShot)
                traps[target.y][target.x] = null;
        }
        // Only player moves advance the tutorial, with the target cell sent as "x,y" text.
        if (warrior.TileType == TileTypeEnum.Player)
            SystemModel.EventManager.TriggerEvent(new TutorialProgressEvent(TutorialProgressType.MOVE_WARRIOR, string.Format("{0},{1}", target.x, target.y)));
    }

    /// <summary>
    /// A warrior with mana whose pattern for the direction holds the target casts over the pattern
    /// and spends the mana; otherwise it strikes the one target, which may counter.
    /// </summary>
    public void ProcessAttack(WarriorView attacker, GridPos targetPos)
    {
        WarriorView target = BattleModel.GridController.GetMatrixByType(MatrixType.WARRIOR_MATRIX)[targetPos.y][targetPos.x] as WarriorView;
        // An empty cell, a non-warrior or a defeated warrior ends the attack here, before
        // _attacker or facing change.
        if (target == null || target.Stats.Health <= 0)
            return;
        _attacker = attacker;
        int dx = targetPos.x - attacker.CurrentGridPos.x, dy = targetPos.y - attacker.CurrentGridPos.y;
        if (dx != 0)
            attacker.WarriorDirection = dx < 0 ? WarriorDirection.WEST : WarriorDirection.EAST;
        // The direction snaps to one axis: the larger offset wins and a tie goes horizontal, so
        // dx=2, dy=-2 gives (1,0) and dx=0, dy=-3 gives (0,-1).
        Vector2 direction = Mathf.Abs(dx) >= Mathf.Abs(dy) ? new Vector2(Mathf.Clamp(dx, -1, 1), 0) : new Vector2(0, Mathf.Clamp(dy, -1, 1));

        ElementalAttackPattern pattern = null;
        List<WarriorView> inPattern = new List<WarriorView>();
        // Current mana picks the pattern, one per mana level, so mana 2 uses the second entry.
        // Zero mana, or more mana than there are patterns, means a plain attack.
        if (attacker.Stats.Mana > 0 && attacker.Stats.ElementalAttackPatterns.Count >= attacker.Stats.Mana)
        {
            pattern = attacker.Stats.ElementalAttackPatterns[attacker.Stats.Mana - 1];
            inPattern = WarriorsInPattern(attacker, pattern.GetAoePattern(direction));
        }
        // The cast happens only when the chosen target lies in the pattern; otherwise the mana is
        // kept and a normal strike follows.
        if (inPattern.Contains(target))
        {
            // Damage is calculated once, before mana is set to zero, and shared by every warrior
            // in the pattern, though each strike rolls its own critical and block.
            int damage = attacker.Stats.CalculateElementalDamage();
            attacker.Stats.Mana = 0;
            QueueAttackAnimation(attacker, pattern.GetDirectionSuffix(direction));
            foreach (WarriorView struck in inPattern)
                Strike(attacker, struck, damage);
        }
        else
        {
            // Negative y is up the grid, so the suffix names the vertical direction; horizontal
            // attacks use no suffix.
            QueueAttackAnimation(attacker, direction.y < 0 ? "up" : direction.y > 0 ? "down" : string.Empty);
            bool alive = Strike(attacker, target, attacker.Stats.CalculatePhysicalDamage());
            // A counter needs the target alive after the hit, a roll under its CounterChance, and
            // the attacker within its AttackRange, measured footprint to footprint. A counter is
            // never countered in turn.
            if (alive && Random.value < target.Stats.CounterChance && Distance(target, attacker) <= target.Stats.AttackRange)
            {
                BattleUtils.LogBattleEvent(string.Format("{0} counters!", target.name));
                // A defeat later reported without an attacker now credits the countering warrior.
                _attacker = target;
                QueueAttackAnimation(target, string.Empty);
                Strike(target, attacker, target.Stats.CalculatePhysicalDamage());
            }
        }
        // The tutorial event names the clicked target, even when a pattern struck several
        // warriors.
        if (attacker.TileType == TileTypeEnum.Player)
            SystemModel.EventManager.TriggerEvent(new TutorialProgressEvent(TutorialProgressType.ATTACK, target.Stats.WarriorName));
    }

    public void ProcessDestructableAttack(WarriorView attacker, BreakableTileView breakable)
    {
        QueueAttackAnimation(attacker, string.Empty);
        // Each hit takes one from the breakable's count, and its destroy animation starts at zero
        // or below. The grid is cleared separately in RemoveBreakable.
        breakable.PerformHit(1);
        BattleUtils.LogBattleEvent(string.Format("{0} hits {1}", attacker.name, breakable.name));
        if (breakable.Hits <= 0)
        {
            breakable.AnimateDestroy();
        }
    }

    public void RemoveBreakable(BreakableTileView breakable)
    {
        // Frees the cell, makes it walkable again, and rolls the current wave's destructable drops
        // at the breakable's position.
        GridPos pos = breakable.CurrentGridPos;
        BattleModel.GridController.GetMatrixByType(MatrixType.BREAKABLE_MATRIX)[pos.y][pos.x] = null;
        BattleModel.GridController.SetTileAsWalkable(pos, true);
        BattleUtils.LogBattleEvent(string.Format("{0} breaks", breakable.name));
        DropBuffs(BattleModel.GetCurrentWaveData().destructableDrops, breakable.transform.position);
    }

    /// <summary>
    /// Each unlocked buff of the drop list appears by its chance.
    /// </summary>
    private void DropBuffs(List<BattleItemDropData> drops, Vector3 position)
    {
        foreach (BattleItemDropData drop in drops)
        {
            // The lookup uses the lower-cased drop name. dropChance is compared with Random.value,
            // so 0.25 drops about one time in four.
            if (GameModel.UnlockedBuffs.Contains(drop.dropName.ToLower()) && Random.value < drop.dropChance)
            {
                BattleUtils.LogBattleEvent(string.Format("Dropped {0}", drop.dropName));
                _battleUIView.GenerateBuff(position, delegate { }, drop.dropName);
            }
        }
    }

    /// <summary>
    /// The defeated warrior leaves the grid; an enemy's defeat gives its killer a kill and gold.
    /// </summary>
    public void ProcessDefeat(WarriorView attacker, WarriorView defeated)
    {
        ITileView[][] warriors = BattleModel.GridController.GetMatrixByType(MatrixType.WARRIOR_MATRIX);
        // The whole grid is scanned rather than the footprint, so every cell holding the defeated
        // warrior is cleared.
        for (int y = 0; y < BattleModel.Rows; y++)
            for (int x = 0; x < BattleModel.Columns; x++)
                if (warriors[y][x] == (ITileView)defeated)
                {
                    warriors[y][x] = null;
                    BattleModel.GridController.SetTileAsWalkable(new GridPos { x = x, y = y }, true);
                }

        // An explicit attacker wins; null falls back to the last striker.
        WarriorView killer = attacker ?? _attacker;
        // Only enemy defeats pay out; a defeated player is just taken off the grid.
        if (defeated.TileType != TileTypeEnum.Enemy)
            return;
        // Kills count only for player killers, but gold is paid for any enemy defeat, even with no
        // killer known.
        if (killer != null && killer.TileType == TileTypeEnum.Player)
            killer.Stats.IncrementKills();
        // Gold depends only on the defeated enemy's level. It goes both to the battle's tally and
        // to GameModel's currency.
        int gold = BattleUtils.CalculateGoldForKill(defeated.Stats.Level);
        BattleModel.GoldEarned += gold;
        GameModel.CurrencyModel.IncrementGold(gold, "kill");
        BattleUtils.LogBattleEvent(string.Format("+{0} gold", gold));
        // The enemy type is matched by warrior name, and only its item drops are used here.
        EnemyBattleData enemy = BattleModel.EnemyTypes.Find(type => type.enemyName == defeated.Stats.WarriorName);
        if (enemy.itemDropData != null)
            DropBuffs(enemy.itemDropData, defeated.transform.position);
    }

    private bool Strike(WarriorView attacker, WarriorView target, int damage)
    {
        // Critical and block are rolled separately, so both can apply; the block then decides the
        // text type, the log tag and the hit animation.
        TextAnimType textType = TextAnimType.Regular;
        string hitAnimation = "hit";
        float amount = damage;
        if (Random.value < attacker.Stats.CriticalChance)
        {
            amount *= GameModel.StatFactors.CRITICAL_MULTIPLIER;
            textType = TextAnimType.Critical;
        }
        if (Random.value < target.Stats.BlockChance)
        {
            // BLOCK_AMOUNT is the fraction removed, so 0.5 halves the amount.
            amount *= 1 - GameModel.StatFactors.BLOCK_AMOUNT;
            textType = TextAnimType.Blocked;
            hitAnimation = "block";
        }
        // Defense multiplies the amount, then the result is rounded and floored at zero. For 10
        // damage with a 1.5 critical multiplier, a 0.5 block and Defense 0.8: 15, then 7.5, then
        // 6.
        int dealt = Mathf.Max(Mathf.RoundToInt(amount * target.Stats.Defense), 0);
        // The target's hate toward the attacker grows by the dealt damage times the attacker's
        // HateMultiplier; 6 dealt at 1.5 adds 9.
        target.Stats.UpdateHate(attacker, Mathf.RoundToInt(dealt * attacker.Stats.HateMultiplier));
        BattleUtils.LogBattleEvent(string.Format("{0} hits {1} for {2}{3}", attacker.name, target.name, dealt,
            textType == TextAnimType.Critical ? " (critical)" : textType == TextAnimType.Blocked ? " (blocked)" : string.Empty));
        // The hit animation name is resolved for the target's own skeleton. The animations built
        // here queue after the attack animation queued earlier.
        _animationController.QueueAnimations(BattleUtils.DamageWarrior(target, dealt, textType, _battleUIView, SpineAnimationUtils.GetAnimationName(target, hitAnimation)));
        // ProcessAttack uses this result to decide whether a counter is possible.
        return target.Stats.Health > 0;
    }

    private void QueueAttackAnimation(WarriorView attacker, string suffix)
    {
        // Queued as a one-shot, so PlayOnce returns a living attacker to idle afterwards.
        string animation = SpineAnimationUtils.GetAnimationName(attacker, "attack", suffix);
        _animationController.QueueAnimations(new List<ICombatAnimationParams> { new SpineAnimationParams(attacker, animation, false) });
    }

    private static List<WarriorView> WarriorsInPattern(WarriorView attacker, List<Vector2> pattern)
    {
        ITileView[][] warriors = BattleModel.GridController.GetMatrixByType(MatrixType.WARRIOR_MATRIX);
        List<WarriorView> struck = new List<WarriorView>();
        foreach (Vector2 offset in pattern)
        {
            // Pattern offsets are relative to the attacker's origin tile and truncated to whole
            // tiles.
            int x = attacker.CurrentGridPos.x + (int)offset.x, y = attacker.CurrentGridPos.y + (int)offset.y;
            // Offsets that fall off the grid are skipped.
            if (x < 0 || y < 0 || x >= BattleModel.Columns || y >= BattleModel.Rows)
                continue;
            WarriorView warrior = warriors[y][x] as WarriorView;
            // Allies, defeated warriors and repeat hits on a multi-tile warrior are left out, so
            // each enemy is struck at most once per cast.
            if (warrior != null && warrior.TileType != attacker.TileType && warrior.Stats.Health > 0 && !struck.Contains(warrior))
                struck.Add(warrior);
        }
        return struck;
    }

    public static int Distance(WarriorView from, WarriorView to)
    {
        // Measures from where the warrior stands now.
        return Distance(from, from.CurrentGridPos, to);
    }

    /// <summary>
    /// The fewest steps between the two footprints, with the first warrior standing at the origin.
    /// </summary>
    public static int Distance(WarriorView from, GridPos origin, WarriorView to)
    {
        // Manhattan distance over every pair of covered tiles. A wolf at 0,0 covers 0,0 and 1,0,
        // so a single warrior at 3,0 is 2 away.
        int best = int.MaxValue;
        foreach (GridPos a in Footprint(from, origin))
            foreach (GridPos b in Footprint(to, to.CurrentGridPos))
                best = Mathf.Min(best, Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y));
        return best;
    }
}

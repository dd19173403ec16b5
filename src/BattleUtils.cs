using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public static class BattleUtils
{
  private static int GOLD_MULTIPLIER = 3;

  public static string BuildEnvironmentPath(string environment)
  {
    return "Prefabs/Environments/" + environment;
  }

  public static void HighlightAoeTiles(WarriorView warriorView, GridView gridView, bool highlightTargets)
  {
    // Precalculate for performance
    var gridMaxColumn = BattleModel.Columns - 1;
    var gridMaxRow = BattleModel.Rows - 1;
    // Adjust warriorMana if it's not grabbing highlights for targets
    var warriorMana = warriorView.Stats.Mana - 1;
    if (!highlightTargets)
      warriorMana++;
    // Index is Mana - 1 when highlighting targets and Mana otherwise, so the pattern list must
    // hold an entry at both indices.
    var aoe = warriorView.Stats.ElementalAttackPatterns[warriorMana];
    var gridMatrix = BattleModel.GridController.GetMatrixByType(MatrixType.WARRIOR_MATRIX);
    var breakableMatrix = BattleModel.GridController.GetMatrixByType(MatrixType.BREAKABLE_MATRIX);
    var allSquares = aoe.GetAllAoeSquares();
    var emptyPositions = new List<GridPos>();
    var targets = new List<GridPos>();
    foreach (var offset in allSquares)
    {
      // Offsets are relative to the warrior's tile and may point off the grid; the bounds check
      // below drops those squares.
      var column = warriorView.CurrentGridPos.x + (int)offset.x;
      var row = warriorView.CurrentGridPos.y + (int)offset.y;

      // Make sure column and row are withing the gridMatrix BEFORE we do anything
      if (column < 0 || row < 0 || column > gridMaxColumn || row > gridMaxRow)
        continue;

      var pos = new GridPos { x = column, y = row };
      if (highlightTargets)
      {
        // grab all possible enemy and breakable targets
        var enemyTargets = gridMatrix[row][column];
        if (enemyTargets != null && enemyTargets.TileType == TileTypeEnum.Enemy)
        {
          targets.Add(pos);
        }
        var breakableTargets = breakableMatrix[row][column];
        // A square holding both an enemy and a breakable is added to targets twice.
        if (breakableTargets != null && breakableTargets.TileType == TileTypeEnum.Breakable)
        {
          targets.Add(pos);
        }
      }
      else
      {
        emptyPositions.Add(pos);
      }
    }

    // If we highlight targets and there are none, don't highlight
    if (highlightTargets && targets.Count == 0)
      return;

    // Without targets, every square of the area on the board is passed as an AoE square.
    gridView.floorContainerView.HighlightAoeTiles(emptyPositions, targets, false);
  }

  public static int CalculateGoldToRevive()
  {
    // Each party member adds 10 gold per level, e.g. levels 3 and 5 cost 80.
    return BattleModel.PartyStatsList.Sum(warrior => warrior.Level * 10);
  }

  #region Gold and Experience calculation
  public static float CalculateLevelExperienceThreshold(int level)
  {
    // Level 1 needs 100; level 2 needs round(2^1.25 * 100) = 238.
    return Mathf.Round(Mathf.Pow(level, 1.25f) * 100);
  }

  /// <summary>
  /// Calculate the constant with (+-)20% variable that warriors will receive for killing an enemy
  /// </summary>
  public static int CalculateGoldForKill(int enemyLevel)
  {
    // Only create a gold range if the enemy is level 6 or higher
    // This avoids the value being too low -- awesome solution
    if (enemyLevel <= 5)
    {
      return enemyLevel * GOLD_MULTIPLIER;
    }
    else
    {
      // Level 10 gives a range of 2, so min 8 and max 12. The int overload of Random.Range
      // excludes max, hence the + 1: gold is 8..12 times 3, which is 24..36.
      var goldRangeValue = Mathf.RoundToInt(20 * enemyLevel / 100f);
      var goldMin = enemyLevel - goldRangeValue;
      var goldMax = enemyLevel + goldRangeValue;
      return UnityEngine.Random.Range(goldMin, goldMax + 1) * GOLD_MULTIPLIER;
    }
  }

  /// <summary>
  /// Calculate the total warrior experience and apply it
  /// </summary>
  public static void CalculateTotalWarriorExperience()
  {
    var warriors = BattleModel.PartyStatsList;
    foreach (var warrior in warriors)
    {
      if (warrior.Kills == 0)
        continue;
      // Integer division truncates, e.g. 3 kills with 250 experience gives 7.
      var killExperience = warrior.Kills * warrior.Experience / 100;
      warrior.IncrementExperience(killExperience, "kill-bonus");
    }
  }
  #endregion
  /// <summary>
  /// Handle damage text number for warriors, play hit animation, and kill the warrior if health is 0 or less.
  /// </summary>
  /// <returns>The animations to queue</returns>
  public static List<ICombatAnimationParams> DamageWarrior(WarriorView warrior, int damage, TextAnimType textType, BattleUIView battleUIView, string animationToPlay = "")
  {
    var animations = new List<ICombatAnimationParams>();

    // The Health setter clamps at 0, so any killing blow leaves Health at exactly zero.
    warrior.Stats.Health -= damage;

    battleUIView.AnimateDamageText(
      new TextAnimationParams(warrior, damage.ToString(), textType), () => { });

    // Defeated
    if (warrior.Stats.Health == 0)
    {
      // Warrior death
      SystemModel.EventManager.TriggerEvent(new WarriorDefeatedEvent(null, warrior));
      animations.Add(new DeathAnimationParams(warrior, "ko"));
      SystemModel.EventManager.TriggerEvent(new BattleLoggerEvent($"--{warrior.gameObject.name} is defeated!"));
    }
    else
    {
      // Play whatever animation as long as no death
      if (animationToPlay != string.Empty)
        animations.Add(new SpineAnimationParams(warrior, animationToPlay, false));
    }

    return animations;
  }

  /// <summary>
  /// Triggers an event aimed at appending a line to the battle logger's text field
  /// </summary>
  /// <param name="battleLogEvent">Battle log event.</param>
  public static void LogBattleEvent(string battleLogEvent)
  {
    SystemModel.EventManager.TriggerEvent(new BattleLoggerEvent(battleLogEvent));
  }

  public static void RemoveSelectedAnimation(WarriorView warriorView)
  {
    // The check matches on the text of the animation state, so any animation name containing
    // "selected" passes.
    if (warriorView != null && warriorView.SkeletonAnimation.state.ToString().Contains("selected"))
    {
      warriorView.SkeletonAnimation.state.SetAnimation(0, warriorView.GetMappedAnimation("selected_off"), false);
      // Idle is queued after selected_off so the warrior returns to a looping idle.
      warriorView.SkeletonAnimation.state.AddAnimation(0, warriorView.GetMappedAnimation("idle"), loop: true, delay: 0);
    }
  }

  public static void ShowSelectedAnimation(WarriorView warriorView)
  {
    warriorView.SkeletonAnimation.state.SetAnimation(0, warriorView.GetMappedAnimation("selected_on"), false);
    // selected_idle loops after the one-shot selected_on finishes.
    warriorView.SkeletonAnimation.state.AddAnimation(0, warriorView.GetMappedAnimation("selected_idle"), loop: true, delay: 0);
  }

}

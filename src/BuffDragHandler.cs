/*
 * Drives dragging a buff onto a warrior in battle, keeping all state in static fields shared
 * across the game. Init must run first to supply the views and controllers, and StartDraggingBuff
 * records the buff and its start position and highlights valid targets. Update is fed the pointer
 * position to preview the hovered target, and OnBuffRelease applies the buff or sends it back.
 * Offensive buffs target BattleModel.Enemies and other buffs BattleModel.Players, and enemy
 * colliders are enabled only during an offensive drag.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public static class BuffDragHandler {

    /// <summary>
    /// Set by StartDraggingBuff and cleared once the buff is used or reset; OnTimeUp reads it to
    /// cancel a drag in progress.
    /// </summary>
    public static bool IsDragging { get; private set; }

	static DraggableBuff _selectedBuff;
	static Vector3 _startPosition;
	static BattleUIView _battleUIView;
	/// <summary>
	/// Warrior whose single tile shows the hover preview; null while all valid targets are
	/// highlighted.
	/// </summary>
	static WarriorView _buffPreviewTarget;
	static GridView _gridView;
	static CombatAnimationController _animationController;
	static StatusEffectController _statusEffectController;
	static BattleSFX _battleSfx;

    /// <summary>
    /// Every other method reads these static references, so this must run before any drag; calling
    /// it again replaces them.
    /// </summary>
    public static void Init(BattleUIView battleUIView, GridView gridView, CombatAnimationController combatAnimationController, StatusEffectController statusEffectController, BattleSFX battleSfx)
    {
        _battleUIView = battleUIView;
        _gridView = gridView;
        _animationController = combatAnimationController;
        _statusEffectController = statusEffectController;
        _battleSfx = battleSfx;
        IsDragging = false;
    }

    public static void StartDraggingBuff(DraggableBuff buff)
    {
        _selectedBuff = buff;
        _startPosition = buff.transform.position;
        IsDragging = true;

        HighlightAvailableTargets();
    }
	
    /// <summary>
    /// Changes highlights only when the hovered warrior changes, so a steady hover leaves the tiles
    /// alone; moving off a warrior restores the full set of target highlights.
    /// </summary>
    public static void Update(Vector2 currentPoint)
    {
        if (_selectedBuff == null)
        {
            return;
        }

        WarriorView warriorAtDropPoint = GetWarriorAtDropPoint(currentPoint);

		if (warriorAtDropPoint != null)
		{
			if (warriorAtDropPoint != _buffPreviewTarget)
			{
				ResetAoePreview();
				_buffPreviewTarget = warriorAtDropPoint;
				// Uses the same tile type per buff kind as HighlightAvailableTargets, so the
				// preview matches the initial highlights.
				TileTypeEnum tileType = _selectedBuff.IsOffensiveBuff() ? TileTypeEnum.TargetHighlight : TileTypeEnum.WalkableHighlight;
				_gridView.floorContainerView.HighlightSingleTile(_buffPreviewTarget.CurrentGridPos, tileType);
			}
		}
		else if (_buffPreviewTarget != null)
		{
			ResetAoePreview();
			HighlightAvailableTargets();
		}
    }

	public static void OnBuffRelease(Vector2 dropPoint)
	{
		if (_selectedBuff == null)
		{
			return;
		}

		WarriorView targetWarrior = GetWarriorAtDropPoint(dropPoint);

		ResetAoePreview();
		_battleUIView.ToggleStatusIndicators(false, null);

		//Release does not target a valid object, reset buff to startPos
		if (targetWarrior == null)
		{
			ResetBuffPosition();
		}
		else
		{
			// Buff kinds are tested in this order, so a buff with both mana and heal values takes
			// only the mana branch.
			if (_selectedBuff.BuffValues.manaPoints > 0)
			{
				//if target player already has full mana
				if (targetWarrior.Stats.Mana == targetWarrior.Stats.MaxMana)
				{
					// A mana buff dropped on a warrior at full mana is not consumed and goes back
					// to its start position.
					ResetBuffPosition();
				}
				else
				{	
					ConsumeBuff (targetWarrior, true);

					List<WarriorView> targetList = new List<WarriorView> ();
					targetList.Add (targetWarrior);
					_battleUIView.ToggleStatusIndicators (true, targetList);
				}
			}
			else if (_selectedBuff.BuffValues.healPercent > 0)
			{
                // Shown amount is max health times healPercent, rounded; for example 0.25 on 200
                // max health displays "+50".
                string displayedText = string.Format("+{0}", Mathf.RoundToInt(targetWarrior.Stats.MaxHealth * _selectedBuff.BuffValues.healPercent));
                _battleUIView.AnimateDamageText(new TextAnimationParams(targetWarrior, displayedText, TextAnimType.Restored), () => {
                    return;
                });

				ConsumeBuff(targetWarrior, true);
			}
			else if (_selectedBuff.BuffValues.damageAmount > 0)
			{
				// This branch logs on its own and skips ConsumeBuff, so ApplyBuff is not called on
				// the target; the damage amount goes to the spawned DamageableBuff instead.
				SystemModel.EventManager.TriggerEvent (new BattleLoggerEvent (string.Format ("Player used {0} on {1}", _selectedBuff.name.Split('(')[0], targetWarrior.name)));


				if (_selectedBuff.BuffValues.damageAnimation != null)
				{
					GameObject animation = MonoBehaviour.Instantiate(_selectedBuff.BuffValues.damageAnimation);
					animation.GetComponent<DamageableBuff>().Init(_animationController, targetWarrior, _battleUIView, _selectedBuff.BuffValues.damageAmount);
					animation.GetComponent<SpineMecanimEventHandler>().SetBattleSFX(_battleSfx);

					// Passing false keeps the animation's local position, rotation and scale,
					// placing it relative to the target warrior.
					animation.transform.SetParent(targetWarrior.transform, false);
				}

				_battleUIView.RemoveAndRepositionBuffs(_selectedBuff.gameObject, _startPosition);
			}
			else if (_selectedBuff.BuffValues.statusEffect.Length > 0)
			{
				foreach (StatusEffectValues effectValues in _selectedBuff.BuffValues.statusEffect)
				{
					_statusEffectController.ApplyStatusEffect(effectValues, targetWarrior);
				}

				// False skips the power-up animation for status-effect buffs.
				ConsumeBuff (targetWarrior, false);
			}
			else
			{
				ConsumeBuff(targetWarrior, true);
			}

			// Runs after every branch, including the refused mana case where ResetBuffPosition has
			// already cleared this state.
			_selectedBuff = null;
			IsDragging = false;
			DisableEnemyColliders ();
		}
	}

	/// <summary>
	/// Sends a dragged buff back unused and hides the status indicators when time runs out.
	/// </summary>
	public static void OnTimeUp()
	{
		if (IsDragging)
		{
			ResetBuffPosition();
			_battleUIView.ToggleStatusIndicators (false, null);
		}
	}

	/// <summary>
	/// Searches only the side the buff targets, skips warriors at zero or less health, and returns
	/// the first whose BoxCollider2D bounds contain the point; _selectedBuff must be set.
	/// </summary>
	static WarriorView GetWarriorAtDropPoint(Vector2 dropPoint)
	{
        List<WarriorView> warriors = _selectedBuff.IsOffensiveBuff() ? BattleModel.Enemies : BattleModel.Players;

        foreach (WarriorView warrior in warriors)
		{
			if (warrior.Stats.Health <= 0) continue;

			Bounds bounds = warrior.GetComponent<BoxCollider2D>().bounds;

			if (bounds.Contains(dropPoint))
			{
				return warrior;
			}
		}

		return null;
	}

	static void ResetAoePreview()
	{
		_gridView.floorContainerView.ResetHighlights();
		_buffPreviewTarget = null;
	}

	static void ConsumeBuff(WarriorView targetWarrior, bool animatePowerUp)
	{
		// The name is cut at its first "(", so "Potion(Clone)" is logged as "Potion".
		SystemModel.EventManager.TriggerEvent (new BattleLoggerEvent (string.Format ("Player used {0} on {1}", _selectedBuff.name.Split('(')[0], targetWarrior.name)));

		targetWarrior.Stats.ApplyBuff(_selectedBuff.BuffValues);

		// The power-up animation plays only when the state text contains "idle", then idle is
		// queued to loop again.
		if (targetWarrior.SkeletonAnimation.state.ToString().Contains("idle") && animatePowerUp)
		{
		    targetWarrior.SkeletonAnimation.state.SetAnimation(0, targetWarrior.GetMappedAnimation("special_tell"), false);
		    targetWarrior.SkeletonAnimation.state.AddAnimation(0, targetWarrior.GetMappedAnimation("idle"), true, 0f);
		}

		// Removal goes through the BattleUIView found above the buff's parent, not the one passed
		// to Init.
		BattleUIView view = _selectedBuff.transform.parent.GetComponentInParent<BattleUIView>();
		view.RemoveAndRepositionBuffs(_selectedBuff.gameObject, _startPosition);
	}

	static void ResetBuffPosition()
	{
		_selectedBuff.StopDragging();
		// Both tweens last 0.1 seconds, but the drag state below is cleared at once rather than
		// when they finish.
		_selectedBuff.transform.DOMove(_startPosition, 0.1f);
		_selectedBuff.transform.DOScale (new Vector3(1f, 1f, 1f), 0.1f);

		_selectedBuff = null;
		IsDragging = false;
		DisableEnemyColliders ();
	}

	static void HighlightAvailableTargets()
	{
		List<WarriorView> warriors;
		TileTypeEnum tileType;

        if (_selectedBuff.IsOffensiveBuff())
		{
			warriors = BattleModel.Enemies;
			tileType = TileTypeEnum.TargetHighlight;

			foreach (WarriorView warrior in warriors)
			{
				// Enemy colliders are switched on only for offensive drags; DisableEnemyColliders
				// turns them off when the buff is reset or used.
				warrior.GetComponent<BoxCollider2D> ().enabled = true;
			}
		}
		else
		{
			warriors = BattleModel.Players;

			tileType = TileTypeEnum.WalkableHighlight;

			// Status indicators for the whole player side are shown only for healing buffs.
			if (_selectedBuff.BuffValues.healPercent > 0)
			{
				_battleUIView.ToggleStatusIndicators (true, warriors);
			}
		}

		// Only living warriors get a highlighted tile.
		foreach (WarriorView warrior in warriors)
		{
			if (warrior.Stats.Health > 0)
			{
				_gridView.floorContainerView.HighlightSingleTile(warrior.CurrentGridPos, tileType);
			}
		}
	}

	/// <summary>
	/// Turns off every enemy collider, dead or alive.
	/// </summary>
	static void DisableEnemyColliders()
	{
		foreach (WarriorView warrior in BattleModel.Enemies)
		{
			warrior.GetComponent<BoxCollider2D> ().enabled = false;
		}
	}
}

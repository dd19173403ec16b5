/*
 * ApplyStatusEffect gives the target its own copy of an effect and adds it to the warrior's
 * Stats.StatusEffects list; a freeze also disables the warrior's actions, and the effect's status
 * text, prefab instance and Spine animations are started. ProcessTurn walks the warriors it is
 * given. It queues poison hits on the CombatAnimationController, counts each effect down, and
 * hands expired effects to EndEffect, which undoes what ApplyStatusEffect set up. The warrior's
 * StatusEffects list is the state that the two methods share.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts status effects on warriors and counts them down by turns: a frozen warrior cannot act while
/// it lasts, a poisoned one loses the potency in health at the end of each of its side's turns.
/// </summary>
public class StatusEffectController
{
    private readonly BattleUIView _battleUIView;
    private readonly CombatAnimationController _animationController;

    public StatusEffectController(BattleUIView battleUIView, CombatAnimationController animationController)
    {
        _battleUIView = battleUIView;
        _animationController = animationController;
    }

    public void ApplyStatusEffect(StatusEffectValues values, WarriorView target)
    {
        // Each target counts down its own copy of the buff's effect.
        var effect = new StatusEffectValues
        {
            type = values.type,
            potency = values.potency,
            animationPrefab = values.animationPrefab,
            duration = values.duration,
            statusTextOnDrop = values.statusTextOnDrop,
            statusTextColor = values.statusTextColor,
            spineAnimationOnDrop = values.spineAnimationOnDrop,
            spineAnimationWhileActive = values.spineAnimationWhileActive
        };
        target.Stats.StatusEffects.Add(effect);
        // ActionsDisabled is cleared only when EndEffect finds no FROZEN effect left, so
        // overlapping freezes keep the warrior disabled until the last one ends.
        if (effect.type == StatusEffect.FROZEN)
        {
            target.Stats.ActionsDisabled = true;
        }
        if (!string.IsNullOrEmpty(effect.statusTextOnDrop))
        {
            _battleUIView.AnimateDamageText(new TextAnimationParams(target, effect.statusTextOnDrop, TextAnimType.Regular) { Color = effect.statusTextColor }, delegate { });
        }
        if (effect.animationPrefab != null)
        {
            // The instance is kept on this warrior's copy so EndEffect can destroy it;
            // worldPositionStays false places it relative to the warrior.
            effect.AnimationInstance = Object.Instantiate(effect.animationPrefab);
            effect.AnimationInstance.transform.SetParent(target.transform, false);
        }
        var state = target.SkeletonAnimation.state;
        string whileActive = string.IsNullOrEmpty(effect.spineAnimationWhileActive) ? "idle" : effect.spineAnimationWhileActive;
        // With a drop animation, that animation plays once and the while-active one is queued to
        // loop after it; without one, the loop starts at once.
        if (!string.IsNullOrEmpty(effect.spineAnimationOnDrop))
        {
            state.SetAnimation(0, target.GetMappedAnimation(effect.spineAnimationOnDrop), false);
            state.AddAnimation(0, target.GetMappedAnimation(whileActive), true, 0);
        }
        else
        {
            state.SetAnimation(0, target.GetMappedAnimation(whileActive), true);
        }
        BattleUtils.LogBattleEvent(string.Format("{0} is {1}", target.name, effect.type.ToString().ToLower()));
    }

    /// <summary>
    /// At the end of a side's turn: poison hurts, then every effect has one turn less.
    /// </summary>
    public void ProcessTurn(List<WarriorView> warriors)
    {
        bool hurt = false;
        foreach (var warrior in warriors)
        {
            // ToArray copies the list because EndEffect removes from it inside this loop.
            foreach (var effect in warrior.Stats.StatusEffects.ToArray())
            {
                // A warrior at or below zero health keeps its remaining effects untouched this
                // turn, durations included.
                if (warrior.Stats.Health <= 0)
                {
                    break;
                }
                if (effect.type == StatusEffect.POISONED)
                {
                    BattleUtils.LogBattleEvent(string.Format("{0} suffers from poison", warrior.name));
                    // Potency is rounded with Mathf.RoundToInt, which rounds halves to even: 2.5
                    // deals 2 and 3.5 deals 4.
                    _animationController.QueueAnimations(BattleUtils.DamageWarrior(warrior, Mathf.RoundToInt(effect.potency), TextAnimType.Regular, _battleUIView, warrior.GetMappedAnimation("hit")));
                    hurt = true;
                }
                // An effect applied with duration 3 is ticked to 2, then 1, then 0, when it ends;
                // poison still hurts on that last tick.
                effect.duration--;
                if (effect.duration <= 0)
                {
                    EndEffect(warrior, effect);
                }
            }
        }
        if (hurt)
        {
            // The queued poison hits play together, and only when at least one was queued.
            _animationController.PlayAnimations(false);
        }
    }

    private void EndEffect(WarriorView warrior, StatusEffectValues effect)
    {
        warrior.Stats.StatusEffects.Remove(effect);
        // This is checked after the removal, so the effect being ended is not counted.
        if (effect.type == StatusEffect.FROZEN && !warrior.Stats.StatusEffects.Exists(e => e.type == StatusEffect.FROZEN))
        {
            warrior.Stats.ActionsDisabled = false;
        }
        if (effect.AnimationInstance != null)
        {
            Object.Destroy(effect.AnimationInstance);
        }
        if (!string.IsNullOrEmpty(effect.spineAnimationWhileActive) && warrior.Stats.Health > 0)
        {
            warrior.SkeletonAnimation.state.SetAnimation(0, warrior.GetMappedAnimation("idle"), true);
        }
        BattleUtils.LogBattleEvent(string.Format("{0} is no longer {1}", warrior.name, effect.type.ToString().ToLower()));
    }
}

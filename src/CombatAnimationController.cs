using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Queues the animations that combat produces and plays them in order: runs along paths, Spine
/// animations, knock-outs and floating texts. When all have played it reports back.
/// </summary>
public class CombatAnimationController
{
    private readonly MonoBehaviour _runner;
    private readonly BattleUIView _battleUIView;
    private readonly Action<bool> _onComplete;
    private readonly List<ICombatAnimationParams> _queue = new List<ICombatAnimationParams>();

    public CombatAnimationController(MonoBehaviour runner, BattleUIView battleUIView, Action<bool> onComplete)
    {
        _runner = runner;
        _battleUIView = battleUIView;
        _onComplete = onComplete;
    }

    public void QueueAnimations(List<ICombatAnimationParams> animations)
    {
        _queue.AddRange(animations);
    }

    /// <summary>
    /// Plays what is queued; endsAction tells the battle that a turn's action has finished.
    /// </summary>
    public void PlayAnimations(bool endsAction)
    {
        var animations = new List<ICombatAnimationParams>(_queue);
        _queue.Clear();
        _runner.StartCoroutine(Play(animations, endsAction));
    }

    private IEnumerator Play(List<ICombatAnimationParams> animations, bool endsAction)
    {
        foreach (var animation in animations)
        {
            if (animation is MoveAnimationParams move)
            {
                yield return Run(move);
            }
            else if (animation is SpineAnimationParams spine)
            {
                PlaySound(spine.Warrior, spine.AnimationName.StartsWith("attack") ? SpineSoundEffectEnum.ATTACK : SpineSoundEffectEnum.HIT);
                yield return new WaitForSeconds(PlayOnce(spine.Warrior, spine.AnimationName, spine.Loop));
            }
            else if (animation is DeathAnimationParams death)
            {
                PlaySound(death.Warrior, SpineSoundEffectEnum.KO);
                yield return new WaitForSeconds(PlayOnce(death.Warrior, death.Warrior.GetMappedAnimation(death.AnimationName), false));
                death.Warrior.gameObject.SetActive(false);
            }
            else if (animation is TextAnimationParams text)
            {
                _battleUIView.AnimateDamageText(text, delegate { });
            }
        }
        _onComplete(endsAction);
    }

    private IEnumerator Run(MoveAnimationParams move)
    {
        var warrior = move.Warrior;
        warrior.SkeletonAnimation.state.SetAnimation(0, warrior.GetMappedAnimation("run"), true);
        var sequence = DOTween.Sequence();
        for (int i = 1; i < move.Positions.Count; i++)
            sequence.Append(warrior.transform.DOMove(warrior.transform.parent.position + move.Positions[i], move.StepTime).SetEase(Ease.Linear));
        yield return new WaitForSeconds(move.StepTime * (move.Positions.Count - 1));
        sequence.Complete();
        warrior.SkeletonAnimation.state.SetAnimation(0, warrior.GetMappedAnimation("idle"), true);
        if (move.Trap != null)
            move.Trap.TriggerAnimation();
    }

    /// <summary>The warrior's own sound for what it plays, from its WarriorSfx child if it has one.</summary>
    private static void PlaySound(WarriorView warrior, SpineSoundEffectEnum sound)
    {
        WarriorSFX sfx = warrior.GetComponentInChildren<WarriorSFX>();
        if (sfx != null)
            sfx.TriggerSoundEffect(sound);
    }

    /// <summary>Plays a Spine animation, idling after a one-shot, and gives its length.</summary>
    private static float PlayOnce(WarriorView warrior, string animationName, bool loop)
    {
        var entry = warrior.SkeletonAnimation.state.SetAnimation(0, animationName, loop);
        if (!loop && warrior.Stats.Health > 0)
            warrior.SkeletonAnimation.state.AddAnimation(0, warrior.GetMappedAnimation("idle"), true, 0);
        return entry.Animation.duration;
    }
}

/*
 * Applies a stored amount of damage to one warrior when triggered. Init supplies the target, the
 * UI and the animation controller, and it must run before TriggerDamage. TriggerDamage passes the
 * damage result from BattleUtils to the controller, which queues and plays its animations.
 */
using UnityEngine;

public class DamageableBuff : MonoBehaviour
{
    private CombatAnimationController _animationController;
    private WarriorView _targetWarrior;
    private BattleUIView _battleUIView;
    private int _damage;

    public void Init(CombatAnimationController animationController, WarriorView targetWarrior, BattleUIView battleUIView, int damage)
    {
        _animationController = animationController;
        _targetWarrior = targetWarrior;
        _battleUIView = battleUIView;
        _damage = damage;
    }

    public void TriggerDamage()
    {
        var result = BattleUtils.DamageWarrior(_targetWarrior, _damage, TextAnimType.Regular, _battleUIView, "hit");
        _animationController.QueueAnimations(result);
        _animationController.PlayAnimations(false);
    }
}

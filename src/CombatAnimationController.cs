using System.Collections.Generic;

/// <summary>
/// Queues the animations that combat produces and plays them.
/// </summary>
public class CombatAnimationController
{
    private readonly List<ICombatAnimationParams> _queue = new List<ICombatAnimationParams>();

    public void QueueAnimations(List<ICombatAnimationParams> animations)
    {
        _queue.AddRange(animations);
    }

    public void PlayAnimations(bool endOfTurn)
    {
        var animations = new List<ICombatAnimationParams>(_queue);
        _queue.Clear();
        foreach (var animation in animations)
        {
            var spine = animation as SpineAnimationParams;
            if (spine != null)
            {
                spine.Warrior.SkeletonAnimation.state.SetAnimation(0, spine.AnimationName, spine.Loop);
            }
            var death = animation as DeathAnimationParams;
            if (death != null)
            {
                death.Warrior.SkeletonAnimation.state.SetAnimation(0, death.Warrior.GetMappedAnimation(death.AnimationName), false);
            }
        }
    }
}

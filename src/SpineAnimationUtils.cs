/*
 * Picks the most specific Spine animation a warrior has for a base name and up to two variants.
 * Each candidate name goes through the warrior's name mapping before its existence is checked.
 */
using UnityEngine;

public class SpineAnimationUtils : MonoBehaviour
{
    /// <summary>
    /// For ('Throw', 'Head', 'Dead') it tries 'Throw_Head_Dead', then 'Throw_Head', then 'Throw'.
    /// An empty variant skips its step, and a missing base animation throws.
    /// </summary>
    public static string GetAnimationName(WarriorView warrior, string baseAnimation, string variant1 = "", string variant2 = "")
    {
        string animationName;

        // Check for double variantName e.g. 'Throw_Head_Dead'
        if (variant2 != string.Empty)
        {
            animationName = warrior.GetMappedAnimation(string.Format("{0}_{1}_{2}", baseAnimation, variant1, variant2));
            if (AnimationExists(warrior, animationName))
            {
                return animationName;
            }
        }

        // Check for single variantName e.g. 'Throw_Head'
        if (variant1 != string.Empty)
        {
            animationName = warrior.GetMappedAnimation(string.Format("{0}_{1}", baseAnimation, variant1));
            if (AnimationExists(warrior, animationName))
            {
                return animationName;
            }
        }

        // Return default animation
        if (!AnimationExists(warrior, warrior.GetMappedAnimation(baseAnimation)))
        {
            throw new UnityException(string.Format("The animation {0} does not exist in the Spine file for {1}!", baseAnimation, warrior.Stats.WarriorName));
        }

        return warrior.GetMappedAnimation(baseAnimation);
    }
    
    private static bool AnimationExists(WarriorView warrior, string animationName)
    {
        // Linear scan by exact name over every animation the warrior reports.
        foreach (Spine.Animation animation in warrior.GetAnimations())
        {
            if (animation.name == animationName)
            {
                return true;
            }
        }
        
        return false;
    }
}

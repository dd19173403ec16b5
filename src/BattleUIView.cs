using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle's interface: the buff bar, the status bars and the floating texts.
/// </summary>
public class BattleUIView : MonoBehaviour
{
    public void GenerateBuff(Vector3 position, Action onComplete, string buffName)
    {
    }

    public void RemoveAndRepositionBuffs(GameObject buff, Vector3 startPosition)
    {
    }

    public void ToggleStatusIndicators(bool show, List<WarriorView> warriors)
    {
    }

    public void ShowBuffDescription(string description)
    {
    }

    public void AnimateDamageText(TextAnimationParams textParams, Action onComplete)
    {
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One animation the combat animation controller plays for a warrior.
/// </summary>
public interface ICombatAnimationParams
{
    WarriorView Warrior { get; }
}

/// <summary>
/// A number or word that floats up from a warrior.
/// </summary>
public class TextAnimationParams : ICombatAnimationParams
{
    public TextAnimationParams(WarriorView warrior, string text, TextAnimType textType)
    {
        Warrior = warrior;
        Text = text;
        TextType = textType;
    }

    public WarriorView Warrior { get; private set; }
    public string Text { get; private set; }
    public TextAnimType TextType { get; private set; }
    public Color Color { get; set; } = Color.white;
}

/// <summary>
/// A Spine animation for a warrior, looping or played once.
/// </summary>
public class SpineAnimationParams : ICombatAnimationParams
{
    public SpineAnimationParams(WarriorView warrior, string animationName, bool loop)
    {
        Warrior = warrior;
        AnimationName = animationName;
        Loop = loop;
    }

    public WarriorView Warrior { get; private set; }
    public string AnimationName { get; private set; }
    public bool Loop { get; private set; }
}

/// <summary>
/// A warrior's defeat: its knock-out animation, after which it leaves the grid.
/// </summary>
public class DeathAnimationParams : ICombatAnimationParams
{
    public DeathAnimationParams(WarriorView warrior, string animationName)
    {
        Warrior = warrior;
        AnimationName = animationName;
    }

    public WarriorView Warrior { get; private set; }
    public string AnimationName { get; private set; }
}

/// <summary>
/// A warrior running along a path, tile by tile; a trap at the end plays when it arrives.
/// </summary>
public class MoveAnimationParams : ICombatAnimationParams
{
    public MoveAnimationParams(WarriorView warrior, List<Vector3> positions, float stepTime, TrapTileView trap)
    {
        Warrior = warrior;
        Positions = positions;
        StepTime = stepTime;
        Trap = trap;
    }

    public WarriorView Warrior { get; private set; }
    public List<Vector3> Positions { get; private set; }
    public float StepTime { get; private set; }
    public TrapTileView Trap { get; private set; }
}

using UnityEngine;

/// <summary>
/// A trap for use in a battle scene
/// </summary>
[System.Serializable]
public class TrapTile {
    // The sprite for the trap before its been activated
    public Sprite inactiveSprite;
    // The sprite for the trap after its been activated
    public Sprite activeSprite;
    // Whether the trap can be activated multiple times or only once per battle
    public bool isOneShot;
    // Whether the encounter can "step into" a trap or otherwise traverse its tile space. Always true
    // for pressure plate traps and always false for area/hazard traps that deal damage over time
    public bool isWalkable = true;
}

using UnityEngine;

/// <summary>
/// A wall tile for use in a battle scene
/// </summary>
[System.Serializable]
public class WallTile {
    // The sprite for drawing the wall
    public Sprite sprite;
    // Whether or not this wall is tall enough to block line of sight. True will block both player attacks and enemy attacks
    public bool blocksLineOfSight;
}

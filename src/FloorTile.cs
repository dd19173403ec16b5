using UnityEngine;

/// <summary>
/// A floor tile for use in a battle scene
/// </summary>
[System.Serializable]
public class FloorTile {
    // The sprite to use for drawing this floor tile
    public Sprite sprite;
    // The floor tile effect that occurs when moving into the area marked by this floor tile type
    public FloorTileEffect effect;
}

using UnityEngine;

/// <summary>
/// The collection of possible battle tiles that can be generated
/// </summary>
[System.Serializable]
public class BattleTiles {
    // The pool of floorTiles available for use in a given battle
    [SerializeField] private FloorTile[] floor;
    // The pool of wallTiles available for use in a given battle
    [SerializeField] private WallTile[] walls;
    // The pool of pickups available for use in a given battle
    [SerializeField] private PickUpTile[] pickups;
    // The pool of breakables available for use in a given battle
    [SerializeField] private BreakableTile[] breakables;
    // The pool of traps available for use in a given battle
    [SerializeField] private TrapTile[] traps;

    /// <summary>
    /// Getter method for this object's floor array
    /// </summary>
    /// <returns> Array of floor tiles available for use in a battle</returns>
    public FloorTile[] GetFloor() {
        // Returns the serialized array itself, not a copy, so changes a caller makes to its
        // elements alter this pool for every later use of this object.
        return floor;
    }

    /// <summary>
    /// Getter method for this object's wall array
    /// </summary>
    /// <returns> Array of wall tiles available for use in a battle</returns>
    public WallTile[] GetWalls() {
        // As with the floor getter, the live array is returned.
        return walls;
    }

    /// <summary>
    /// Getter method for this object's pickup array
    /// </summary>
    /// <returns> Array of pickup tiles available for use in a battle</returns>
    public PickUpTile[] GetPickUps() {
        // Returned uncopied, like the other pools.
        return pickups;
    }

    /// <summary>
    /// Getter method for this object's breakable array
    /// </summary>
    /// <returns> Array of breakable tiles available for use in a battle</returns>
    public BreakableTile[] GetBreakables() {
        // Returned uncopied, like the other pools.
        return breakables;
    }

    /// <summary>
    /// Getter method for this object's trap array
    /// </summary>
    /// <returns> Array of trap tiles available for use in a battle</returns>
    public TrapTile[] GetTraps() {
        // Returned uncopied, like the other pools.
        return traps;
    }
}

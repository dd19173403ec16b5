using UnityEngine;

/// <summary>
/// A pickup for use in a battle scene
/// </summary>
[System.Serializable]
public class PickUpTile {

    // The sprite to use for drawing this pickup
    [SerializeField] private Sprite sprite;
    // The type of pickup this is - used to determine what effect occurs when pickup is collected
    [SerializeField] private PickUp pickUp;

    // The associated data with this pickup type. Precise usage varies based on the pickup type.
    [SerializeField] private string value;
}

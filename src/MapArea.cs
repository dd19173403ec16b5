using UnityEngine;

/// <summary>
/// An area of the map and its nodes.
/// </summary>
public class MapArea : MonoBehaviour
{
    public void UnlockAllNodes()
    {
    }
}

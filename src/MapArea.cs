using UnityEngine;

/// <summary>
/// An area of the map: its nodes in order, each open once the one before it is completed.
/// </summary>
public class MapArea : MonoBehaviour
{
    public void SetupNodes()
    {
        MapNode previous = null;
        foreach (var node in GetComponentsInChildren<MapNode>())
        {
            node.SetUnlocked(previous == null || GameModel.CompletedMapNodes.Contains(previous.NodeId));
            previous = node;
        }
    }

    public void UnlockAllNodes()
    {
        foreach (var node in GetComponentsInChildren<MapNode>())
        {
            node.SetUnlocked(true);
        }
    }
}

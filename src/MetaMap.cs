using UnityEngine;

/// <summary>
/// The map of battle nodes.
/// </summary>
public class MetaMap : MonoBehaviour
{
    public void Init()
    {
    }

    public void SetupNodes()
    {
    }
}

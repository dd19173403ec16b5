using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The assets a battle has loaded. A value type: loaders change a copy and write it back.
/// </summary>
public struct BattleResources
{
    public Dictionary<string, GameObject> warriorPrefabs;
    public Dictionary<string, AssetBundle> assetBundles;
    public GameObject dungeonPrefab;
}

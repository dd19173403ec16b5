using UnityEngine;

/// <summary>
/// A battle on the map. Locked nodes show their lock and ignore taps.
/// </summary>
public class MapNode : MonoBehaviour
{
    [SerializeField] private string nodeId;
    [SerializeField] private string battleId;
    [SerializeField] private GameObject lockedIcon;

    public string NodeId { get { return nodeId; } }
    public string BattleId { get { return battleId; } }
    public bool IsUnlocked { get; private set; }

    public void SetUnlocked(bool unlocked)
    {
        IsUnlocked = unlocked;
        lockedIcon.SetActive(!unlocked);
    }

    private void OnMouseDown()
    {
        if (IsUnlocked)
        {
            GetComponentInParent<MetaMap>().ShowLevelDetail(this);
        }
    }
}

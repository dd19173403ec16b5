using UnityEngine;

/// <summary>
/// The map of battle nodes. Tapping an open node shows the level detail pop-up, whose Go starts
/// that node's battle.
/// </summary>
public class MetaMap : MonoBehaviour
{
    [SerializeField] private LevelDetailPopUp levelDetailPopUp;

    public void Init()
    {
        GameModel.UpdateGameState(GameState.META_MAP);
        SystemModel.EventManager.TriggerEvent(new SwitchPresetEvent(MusicPreset.MAP));
        SetupNodes();
    }

    public void SetupNodes()
    {
        foreach (var area in GetComponentsInChildren<MapArea>())
        {
            area.SetupNodes();
        }
    }

    public void ShowLevelDetail(MapNode node)
    {
        levelDetailPopUp.gameObject.SetActive(true);
        levelDetailPopUp.Init(GameModel.LevelDetails[node.BattleId], node.NodeId, node.transform, StartBattle);
    }

    private void StartBattle(string battleId, string mapNodeId)
    {
        SystemModel.EventManager.TriggerEvent(new StartBattleEvent(battleId, mapNodeId, "start", true));
    }
}

/*
 * A pop-up that shows a map node's battle name, wave count and recommended level, using localized
 * format strings. Init must run before the first Update, because Update keeps the pop-up aligned
 * each frame with the node's world position. Clicking the panel passes the battle id and node id
 * to the callback given to Init.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelDetailPopUp : MonoBehaviour
{
    [SerializeField] private Text battleNameText;
    [SerializeField] private Text waveCountText;
    [SerializeField] private Text recommendedLevelText;
    [SerializeField] private Text goText;
    [SerializeField] private Button panelButton;

    private LevelDetailModel _levelDetailStats;
    private string _mapNodeId;
    private Action<string, string> _onPressed;
    private Transform _nodeTransform;
    
    public void Init(LevelDetailModel levelDetailStats, string mapNodeId, Transform nodeTransform, Action<string, string> onPressed)
    {
        _levelDetailStats = levelDetailStats;
        _mapNodeId = mapNodeId;
        _onPressed = onPressed;
        _nodeTransform = nodeTransform;

        battleNameText.text = _levelDetailStats.name;
        waveCountText.text = string.Format(LocalizationManager.GetText("ui-map-level-detail-waves"), _levelDetailStats.waveCount.ToString());
        recommendedLevelText.text = string.Format(LocalizationManager.GetText("ui-map-level-detail-level"), _levelDetailStats.recommendedLevel.ToString());
        goText.text = LocalizationManager.GetText("ui-map-level-detail-go");
    }

    /// <summary>
    /// This reads _nodeTransform every frame, so it fails until Init has supplied it.
    /// </summary>
    public void Update()
    {
        AppUtils.AlignUIWithObject(_nodeTransform.position, GetComponent<RectTransform>());
    }

    private void Awake()
    {
        panelButton.onClick.AddListener(OnBattleClicked);
    }

    private void OnBattleClicked()
    {
        // The listener is removed before the callback runs, so later clicks on this pop-up do
        // nothing and cannot start the battle twice.
        panelButton.onClick.RemoveListener(OnBattleClicked);
        _onPressed(_levelDetailStats.battleId, _mapNodeId);
    }
}

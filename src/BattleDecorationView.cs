/*
 * Groups a battle scene's inspector-assigned border objects, grid shadow and grid light overlay
 * behind read-only properties.
 */
using UnityEngine;

[System.Serializable]
public class BattleDecorationView
{
    [SerializeField] GameObject[] borders;
    [SerializeField] BattleGridShadow gridShadow;
    [SerializeField] BattleGridLightOverlay gridLightOverlay;

    public GameObject[] Borders{ get { return borders; } }

    public BattleGridShadow GridShadow { get { return gridShadow; } }

    public BattleGridLightOverlay GridOverlay { get { return gridLightOverlay; } }
}

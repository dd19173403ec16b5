/*
 * Holds battle scene settings assigned in the Unity inspector and exposes them only through
 * read-only getters. The environment view supplies its tiles, its decoration view and a camera
 * tint as IBattleEnvironmentView. The two serializable classes below each group a GameObject with
 * a BlendModes blend mode and a tint. Because they are marked serializable, they can be edited as
 * nested entries inside another serialized object.
 */
using BlendModes;
using UnityEngine;

/// <summary>
/// Battle environment view.
/// </summary>
public class BattleEnvironmentView : MonoBehaviour, IBattleEnvironmentView
{
  [SerializeField]
  private Color cameraTint;

  [SerializeField]
  private BattleTiles tiles;

  [SerializeField]
  private BattleDecorationView decoration;

  public BattleTiles Tiles
  {
    get
    {
      return this.tiles;
    }
  }

  public BattleDecorationView Decoration
  {
    get
    {
      return decoration;
    }
  }

  public Color CameraTint
  {
    get
    {
      return this.cameraTint;
    }
  }
}


[System.Serializable]
public class BattleGridLightOverlay
{
  [SerializeField]
  private GameObject lightOverlay;

  [SerializeField]
  private BlendMode blendMode;

  /// <summary>
  /// Color32 stores each channel as a byte from 0 to 255, unlike the float-based Color used for the
  /// camera tint.
  /// </summary>
  [SerializeField]
  private Color32 tint;

  public GameObject LightOverlay
  {
    get
    {
      return lightOverlay;
    }
  }

  public BlendMode BlendMode
  {
    get
    {
      return blendMode;
    }
  }

  public Color32 Tint
  {
    get
    {
      return tint;
    }
  }
}

[System.Serializable]
public class BattleGridShadow
{
  [SerializeField]
  private GameObject shadow;

  [SerializeField]
  private BlendMode blendMode;

  [SerializeField]
  private Color32 tint;

  public GameObject Shadow
  {
    get
    {
      return shadow;
    }
  }

  public BlendMode BlendMode
  {
    get
    {
      return blendMode;
    }
  }

  public Color32 Tint
  {
    get
    {
      return tint;
    }
  }
}

/*
 * Builds the battle scene's backdrop from the current environment and wave. Initialise caches the
 * environment view, the wave data and the board width from BattleModel and GameModel, tints the
 * main camera, then spawns the border prefab, four grid shadows and four light overlays. Each
 * spawned object is parented under its serialized container. The build methods read the cached
 * fields, so they only work once Initialise has set them.
 */
using UnityEngine;

/// <summary>
/// Handles the setup and displaying of the battle view.
/// </summary>
public class BattleView : MonoBehaviour
{
    [SerializeField]
    private GameObject bordersContainer;

    [SerializeField]
    private GameObject shadowsContainer;

    [SerializeField]
    private GameObject lightOverlayContainer;

    private IBattleEnvironmentView _battleEnvironmentView;
    private WaveData _waveData;
    /// <summary>
    /// Board width in world units, which is tile size times column count. Decorations are placed at
    /// plus and minus a quarter of it.
    /// </summary>
    private float _totalWidth;

    /// <summary>
    /// Sets up and spawns the environment.
    /// </summary>
    public void Initialise()
    {
        _battleEnvironmentView = BattleModel.BattleEnvironmentView;
        _waveData = BattleModel.GetCurrentWaveData();
        // For example, a TileSize of 1.5 and 8 Columns give a width of 12, so the left and right
        // decorations sit at x = -3 and x = 3.
        _totalWidth = GameModel.TileSize * BattleModel.Columns;

        // Core elements
        Camera.main.backgroundColor = _battleEnvironmentView.CameraTint;
        BuildEnvironmentBorders();

        // Decorations
        BuildShadows();
        BuildLightOverlay();
    }

    private void BuildEnvironmentBorders()
    {
        // The wave's borderLayout is an index into the environment's Borders collection, so an
        // index outside that collection throws.
        GameObject prefab = _battleEnvironmentView.Decoration.Borders[_waveData.borderLayout];
        GameObject border = Instantiate(prefab);
        border.transform.position = new Vector3(0f, GameModel.BoardOffsetY);
        border.transform.SetParent(bordersContainer.transform);
    }

    /// <summary>
    /// With no shadow prefab set, the shadows are skipped entirely.
    /// </summary>
    private void BuildShadows()
    {
        if (_battleEnvironmentView.Decoration.GridShadow.Shadow == null)
            return;

        // Each of the four copies differs only in the sign of its x and y scale, so one sprite is
        // mirrored into all four quadrants.
        CreateShadow(new Vector3(-_totalWidth / 4f, GameModel.BoardOffsetY), new Vector3(1, 1, 1));
        CreateShadow(new Vector3(_totalWidth / 4f, GameModel.BoardOffsetY), new Vector3(-1, 1, 1));
        CreateShadow(new Vector3(-_totalWidth / 4f, GameModel.BoardOffsetY), new Vector3(1, -1, 1));
        CreateShadow(new Vector3(_totalWidth / 4f, GameModel.BoardOffsetY), new Vector3(-1, -1, 1));
    }

    private void CreateShadow(Vector3 pos, Vector3 scale)
    {
        BattleGridShadow gridShadow = _battleEnvironmentView.Decoration.GridShadow;

        // The cast with "as" yields null when the clone isn't a GameObject, and the check below
        // turns that into an exception.
        var shadow = Instantiate(gridShadow.Shadow, pos, Quaternion.identity) as GameObject;

        if (shadow == null)
            throw new System.NullReferenceException("Border was null, has it been set in the environment prefab.");

        SpriteRenderer shadowSprite = shadow.GetComponent<SpriteRenderer>();
        shadowSprite.color = gridShadow.Tint;
        shadow.transform.localScale = scale;
        // Parenting comes after positioning and scaling, and SetParent keeps world placement by
        // default, so the container doesn't shift the clone.
        shadow.transform.SetParent(shadowsContainer.transform);
    }

    private void BuildLightOverlay()
    {
        // Uses the same quadrant layout as the shadows, but without the early return on a missing
        // prefab.
        CreateLightOverlay(new Vector3(-_totalWidth / 4f, GameModel.BoardOffsetY), new Vector3(1, 1, 1));
        CreateLightOverlay(new Vector3(_totalWidth / 4f, GameModel.BoardOffsetY), new Vector3(-1, 1, 1));
        CreateLightOverlay(new Vector3(-_totalWidth / 4f, GameModel.BoardOffsetY), new Vector3(1, -1, 1));
        CreateLightOverlay(new Vector3(_totalWidth / 4f, GameModel.BoardOffsetY), new Vector3(-1, -1, 1));
    }

    private void CreateLightOverlay(Vector3 pos, Vector3 scale)
    {
        BattleGridLightOverlay gridOverlay = _battleEnvironmentView.Decoration.GridOverlay;

        var overlay = Instantiate(gridOverlay.LightOverlay, pos, Quaternion.identity) as GameObject;

        if (overlay == null)
            throw new System.NullReferenceException("Border was null, has it been set in the environment prefab.");

        SpriteRenderer shadowSprite = overlay.GetComponent<SpriteRenderer>();
        shadowSprite.color = gridOverlay.Tint;
        overlay.transform.localScale = scale;
        overlay.transform.SetParent(lightOverlayContainer.transform);
    }
}

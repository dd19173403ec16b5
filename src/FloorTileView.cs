/*
 * Shows a floor tile that never blocks line of sight and reports clicks on itself. Setup, which
 * runs after Awake has fetched the renderer, sets the sprite and grid position. OnMouseDown raises
 * OnTouched with this tile only when a listener is attached.
 */
using UnityEngine;

public class FloorTileView : MonoBehaviour, ITileView
{
    public event TouchAction OnTouched;

    public delegate void TouchAction(FloorTileView floorTile);

    private SpriteRenderer _spriteRenderer;

    public GridPos CurrentGridPos { get; private set; }

    public TileTypeEnum TileType { get; private set; }

    public bool BlocksLineOfSight
    {
        get
        {
            return false;
        }
    }

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Setup(GridPos gridPos)
    {}

    public void Setup (GridPos gridPos, FloorTile tile)
    {
        TileType = TileTypeEnum.Floor;

        CurrentGridPos = gridPos;
        _spriteRenderer.sprite = tile.sprite;
    }

    private void OnMouseDown()
    {
        if (OnTouched != null)
        {
            OnTouched(this);
        }
    }
}

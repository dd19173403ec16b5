/*
 * Shows a wall tile. Setup, which runs after Awake has fetched the renderer, sets the sprite and
 * grid position and copies from the tile asset whether the wall blocks line of sight.
 */
using UnityEngine;

public class WallTileView : MonoBehaviour, ITileView
{
    private SpriteRenderer _spriteRenderer;

    public GridPos CurrentGridPos { get; private set; }

    public TileTypeEnum TileType { get; private set; }

    public bool BlocksLineOfSight { get; private set; }

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Setup(GridPos gridPos)
    {}

    public void Setup (GridPos gridPos, WallTile tile)
    {
        TileType = TileTypeEnum.Wall;
        CurrentGridPos = gridPos;

        BlocksLineOfSight = tile.blocksLineOfSight;

        _spriteRenderer.sprite = tile.sprite;
    }
}

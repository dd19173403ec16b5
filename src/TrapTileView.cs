/*
 * Shows a trap tile and flashes it when triggered. Setup records whether the trap is one-shot and
 * walkable, and shows its inactive sprite. TriggerAnimation swaps in the active sprite and starts
 * a coroutine that restores the inactive sprite after half a second. A second trigger within that
 * time starts another coroutine, and each one restores the inactive sprite when its own delay
 * ends.
 */
using System.Collections;
using UnityEngine;

public class TrapTileView : MonoBehaviour, ITileView
{
    private SpriteRenderer _spriteRenderer;
    private TrapTile _trapTile;

    public GridPos CurrentGridPos { get; private set; }

    public TileTypeEnum TileType { get; private set; }

    public bool IsOneShot { get; private set; }

    public bool IsWalkable { get; private set; }

    private void Awake ()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Setup(GridPos gridPos)
    {}

    public void Setup (GridPos gridPos, TrapTile tile)
    {
        TileType = TileTypeEnum.Trap;
        CurrentGridPos = gridPos;
        IsOneShot = tile.isOneShot;
        IsWalkable = tile.isWalkable;

        _trapTile = tile;
        _spriteRenderer.sprite = tile.inactiveSprite;
    }

    public void TriggerAnimation ()
    {
        _spriteRenderer.sprite = _trapTile.activeSprite;
        StartCoroutine(DeactivateTrap());
    }

    private IEnumerator DeactivateTrap ()
    {
        yield return new WaitForSeconds(0.5f);
        _spriteRenderer.sprite = _trapTile.inactiveSprite;
    }
}

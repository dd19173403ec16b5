/*
 * Shows a breakable tile on the battle grid and tracks how many hits it has left. Setup copies the
 * starting hit count from a BreakableTile and fills the main renderer and five edge renderers from
 * it. Setup relies on Awake having already fetched the renderer and animator. PerformHit lowers
 * the count, and AnimateDestroy starts the break animation and announces the removal through the
 * event manager. Animation_DestroyComplete then hides the tile by deactivating its GameObject.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class BreakableTileView : MonoBehaviour, ITileView
{
    [SerializeField]
    private SpriteRenderer leftSprite;

    [SerializeField]
    private SpriteRenderer leftSmallSprite;

    [SerializeField]
    private SpriteRenderer rightSprite;

    [SerializeField]
    private SpriteRenderer rightSmallSprite;

    [SerializeField]
    private SpriteRenderer topSprite;

    private SpriteRenderer _spriteRenderer;
    private Animator _breakageAnimator;
    private BreakableTile _tile;

    public GridPos CurrentGridPos { get; private set; }

    public TileTypeEnum TileType { get; private set; }

    public int Hits { get; private set; }

    private void Awake ()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _breakageAnimator = GetComponent<Animator>();
    }

    public void Setup(GridPos gridPos)
    {}

    public void Setup (GridPos gridPos, BreakableTile tile)
    {
        TileType = TileTypeEnum.Breakable;
        Hits = tile.hits;

        CurrentGridPos = gridPos;
        _tile = tile;
        _spriteRenderer.sprite = tile.sprite;
        InitialiseSprites();
    }

    private void InitialiseSprites ()
    {
        leftSprite.sprite = _tile.leftSprite;
        leftSmallSprite.sprite = _tile.leftSmallSprite;
        rightSprite.sprite = _tile.rightSprite;
        rightSmallSprite.sprite = _tile.rightSmallSprite;
        topSprite.sprite = _tile.topSprite;
    }

    public void PerformHit(int hits)
    {
        // Hits is not clamped, so a hit larger than what is left takes it below zero: 3 left minus
        // 5 gives -2.
        Hits -= hits;
    }

    public void Animation_DestroyComplete ()
    {
        gameObject.SetActive(false);
    }

    public void AnimateDestroy ()
    {
        _breakageAnimator.SetBool("IsBroken", true);
        SystemModel.EventManager.TriggerEvent(new BreakableRemovedEvent(this));
    }
}

/*
 * Shows one highlighted grid tile (a walkable square, an attack target or an area-of-effect
 * marker) and turns a click on it into battle events. Setup relies on the sprite renderer cached
 * in Awake. It picks the sprite and colour by tile type and, for targets, by whether the breakable
 * matrix holds an object at that tile. Update then pulses the alpha every frame. A click while
 * time runs sends a move or attack event for the selected warrior, starts combat animations and
 * clears every highlight through the GridView object.
 */
using System;
using System.Linq;
using UnityEngine;

public class HighlightTileView : MonoBehaviour, ITileView
{
    [SerializeField]
    Sprite targetHighlight;
    
    [SerializeField]
    Color enemyTargetHighlightColor;

    [SerializeField]
    Color breakableTargetHighlightColor;

    [SerializeField]
    Sprite walkableHighlight;

    [SerializeField]
    Color walkableHighlightColor;

    [SerializeField]
    Sprite aoeHighlight;

    [SerializeField]
    Color aoeHighlightColor;

    Texture2D _texture;
    BoxCollider2D _collider;

    public GridPos CurrentGridPos { get; private set; }
    public TileTypeEnum TileType { get; private set; }
    public bool BlocksLineOfSight { get { return false; } }

    SpriteRenderer _spriteRenderer;

    Color _animatingColor;

    float _animationValue;

    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        // The alpha steps by _animationValue and is held between 0.25 and 1. With a step of -0.02
        // starting at 1, it reaches 0.25 after about 38 frames and then climbs back.
        _animatingColor.a = Mathf.Clamp(_animatingColor.a + _animationValue, 0.25f, 1f);

        // Exact equality works here because Clamp returns the bound itself whenever it cuts the
        // value off.
        if (_animatingColor.a == 0.25f || _animatingColor.a == 1f)
        {
            _animationValue = -_animationValue;
        }

        _spriteRenderer.color = _animatingColor;
    }

    public void Setup(GridPos gridPos) { }

    public void Setup(GridPos gridPos, TileTypeEnum tileTypeEnum)
    {
        TileType = tileTypeEnum;
        CurrentGridPos = gridPos;
        // AOE tiles set a slower pulse below.
        _animationValue = -0.02f;

        // for aoe attacks
        if (TileType == TileTypeEnum.AOEHighlight)
        {
            // With the collider off, the marker gets no OnMouseDown, so area-of-effect tiles stay
            // display-only.
            GetComponent<BoxCollider2D>().enabled = false;
            _spriteRenderer.color = aoeHighlightColor;
            _spriteRenderer.sortingOrder = 1;
            _spriteRenderer.sprite = aoeHighlight;
            _animatingColor = aoeHighlightColor;
            _animationValue = -0.015f;
        }
        else if (TileType == TileTypeEnum.WalkableHighlight)
        {
            _spriteRenderer.sprite = walkableHighlight;
            _spriteRenderer.color = walkableHighlightColor;
        }
        else
        {
            var breakableMatrix = BattleModel.GridController.GetMatrixByType(MatrixType.BREAKABLE_MATRIX);

            // is it a target
            _spriteRenderer.sprite = targetHighlight;
            // The matrix is indexed row by y, then x; any non-null entry marks the tile as
            // breakable.
            _spriteRenderer.color = breakableMatrix[gridPos.y][gridPos.x] != null ? breakableTargetHighlightColor : enemyTargetHighlightColor;
        }

        // The pulse starts from whichever colour the branch above chose.
        _animatingColor = _spriteRenderer.color;
        _collider = gameObject.GetComponent<BoxCollider2D>();
        _collider.size = new Vector2(GameModel.TileSize, GameModel.TileSize);
        // Shifting the centre up by half a tile makes the square span from the tile's origin
        // upward.
        _collider.offset = new Vector2(0, GameModel.TileSize / 2);
    }

    public void FlipAnimationValues()
    {
        // On the next Update, an alpha of 0 is clamped up to 0.25, which also counts as hitting a
        // bound and reverses the step again.
        _animatingColor.a = 0f;
        _animationValue = -_animationValue;
    }

    void OnMouseDown()
    {
        PerformAction();
    }

    void PerformAction()
    {
        // Clicks are ignored while GameModel.PauseGame has the time scale at 0.
        if (Time.timeScale == 0)
        {
            return;
        }

        SystemModel.EventManager.TriggerEvent(new BattleUIEvent(BattleUIEventEnum.HIDE_WARRIOR_STATUS_BAR, null));
        SystemModel.EventManager.TriggerEvent(new BattleUIEvent(BattleUIEventEnum.REDUCE_MOVE_PIECES, null));

        if (TileType == TileTypeEnum.WalkableHighlight)
        {
            SystemModel.EventManager.TriggerEvent(
                new MoveWarriorEvent(BattleModel.CurrentSelectedWarrior, CurrentGridPos));

            TriggerWaveMusic();
        }
        else
        {
            var breakableMatrix = BattleModel.GridController.GetMatrixByType(MatrixType.BREAKABLE_MATRIX);

            // A breakable object on the tile takes priority over any warrior there, as in Setup's
            // colour choice.
            if (breakableMatrix[CurrentGridPos.y][CurrentGridPos.x] != null)
            {
                SystemModel.EventManager.TriggerEvent(new AttackBreakableEvent(BattleModel.CurrentSelectedWarrior, CurrentGridPos));
            }
            else
            {
                SystemModel.EventManager.TriggerEvent(
                    new AttackWarriorEvent(BattleModel.CurrentSelectedWarrior, CurrentGridPos));
            }
        }

        SystemModel.EventManager.TriggerEvent(new CombatEvent(CombatEventEnum.PLAY_ANIMS, null));

        // Looks the grid up by object name, so a scene object called "GridView" must exist.
        var gridView = GameObject.Find("GridView").GetComponent<GridView>();
        gridView.floorContainerView.ResetHighlights();
    }

    void TriggerWaveMusic()
    {
        if (SystemModel.AudioManager.CurrentSnapshot.Name.ToString().ToUpper().Contains("LEVEL_BATTLE"))
        {
            // The wave number is capped at 7. For example, CurrentWave 2 gives LEVEL_WAVE3 and
            // CurrentWave 9 gives LEVEL_WAVE7; Enum.Parse throws if MusicPreset has no member of
            // that name.
            var wave = Mathf.Min(BattleModel.CurrentWave + 1, 7);
            var musicPreset = (MusicPreset)System.Enum.Parse(typeof(MusicPreset), "LEVEL_WAVE" + wave);
            SystemModel.AudioManager.TransitionSnapshot(musicPreset);
        }
    }
}

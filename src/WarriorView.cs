/*
 * Shows one fighter on the battle grid with a Spine skeleton and turns player presses and releases
 * into battle events. Setup must run first: it finds the skeleton, sizes the collider to one tile
 * and fills the table that swaps generic animation names for weapon-specific ones. A press raises
 * a touch event. A release over a highlighted tile becomes a move, a breakable attack or a warrior
 * attack event, followed by an event to play animations. Both handlers do nothing once the player
 * has no moves left.
 */
using System.Collections.Generic;
using UnityEngine;
using PathFinding;

public class WarriorView : MonoBehaviour, ITileView
{
    [SerializeField]
    private GameObject _audioPrefab;

    private BoxCollider2D _collider;

    public List<Spine.Animation> Animations
    {
        get;
        set;
    }

    /// <summary>
    /// Maps a generic animation name to the one this fighter plays; GetMappedAnimation returns a
    /// name with no entry unchanged.
    /// </summary>
    public Dictionary<string, string> _animationMappings = new Dictionary<string, string>();
    public WarriorStats Stats { get; private set; }

    public TileTypeEnum TileType { get; private set; }

    public GridPos CurrentGridPos { get; private set; }

    public SkeletonAnimation SkeletonAnimation { get; private set; }

    private Sprite _sprite;

    private WarriorDirection _warriorDirection;

    public bool BlocksLineOfSight { get { return false; } }

    public WarriorDirection WarriorDirection
    {
        get
        {
            return _warriorDirection;
        }
        set
        {
            _warriorDirection = value;
            // West-facing fighters are drawn by mirroring the skeleton, so only east-facing art
            // is needed.
            this.SkeletonAnimation.skeleton.FlipX = _warriorDirection == WarriorDirection.WEST;
        }
    }

    public void Setup(GridPos gridPos)
    {}

    public void Setup (GridPos gridPos, WarriorStats stats, TileTypeEnum tileTypeEnum, WarriorDirection direction)
    {
        CurrentGridPos = gridPos;
        Stats = stats;
        TileType = tileTypeEnum;

        this.SkeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
        // Advancing each skeleton by a random 0 to 5 seconds puts fighters out of step with one
        // another.
        this.SkeletonAnimation.state.Update(Random.value * 5f);

        // Assigned through the property, after the skeleton has been found, because the setter
        // flips that skeleton.
        this.WarriorDirection = direction;

        _collider = this.gameObject.GetComponent<BoxCollider2D>();
        // The collider is one tile square and raised by half a tile, so it spans from the object's
        // origin up to one tile above it.
        _collider.size = new Vector2(GameModel.TileSize, GameModel.TileSize);
        _collider.offset = new Vector2(0, GameModel.TileSize/2f);

        // The sound object is parented to the fighter, so it follows the fighter and is destroyed
        // along with it.
        if (_audioPrefab != null)
        {
            var audioGo = GameObject.Instantiate(_audioPrefab);
            audioGo.name = "WarriorSfx";
            audioGo.transform.SetParent(gameObject.transform);
        }

        SetupAnimationMappings();
    }

    /// <summary>
    /// Overwrites an existing entry, whereas the Add calls in SetupAnimationMappings throw on a key
    /// that is already present.
    /// </summary>
    public void MapAnimation (string originalAnimation, string newAnimation)
    {
        if (_animationMappings.ContainsKey(originalAnimation))
        {
            _animationMappings[originalAnimation] = newAnimation;
        }
        else
        {
            _animationMappings.Add(originalAnimation, newAnimation);
        }
    }

    public string GetMappedAnimation (string animationName)
    {
        if (_animationMappings.ContainsKey(animationName))
        {
            return _animationMappings[animationName];
        }

        return animationName;
    }

    public List<Spine.Animation> GetAnimations ()
    {
        // Skeleton animations are read on the first call and cached in Animations for every later
        // call.
        if (Animations == null)
        {
            Animations = SkeletonAnimation.skeletonDataAsset.GetSkeletonData(true).animations;
        }

        return Animations;
    }

    private void SetupAnimationMappings ()
    {
        // A two-handed weapon takes precedence over range, and range 1 alone means melee. Because
        // these entries are added rather than set, running Setup twice on one object throws on the
        // duplicate keys.
        if (Stats.UsesTwoHandedWeapon)
        {
            _animationMappings.Add("attack", "attack_twohanded");
            _animationMappings.Add("hit", "hit_twohanded");
            _animationMappings.Add("hit_ranged", "hit_ranged_twohanded");
            _animationMappings.Add("block", "block_twohanded");
            _animationMappings.Add("ko", "ko_twohanded");
            _animationMappings.Add("idle", "idle_twohanded");
            _animationMappings.Add("special_tell", "special_tell_twohanded");
            _animationMappings.Add("run", "run_twohanded");
            _animationMappings.Add("selected_on", "selected_on_twohanded");
            _animationMappings.Add("selected_off", "selected_off_twohanded");
            _animationMappings.Add("selected_idle", "selected_idle_twohanded");
        }
        else if (Stats.AttackRange == 1)
        {
            _animationMappings.Add("attack", "attack_melee");
        }
        else
        {
            _animationMappings.Add("attack", "attack_ranged");
            _animationMappings.Add("hit", "hit_ranged");
        }
    }

    private void UpdateGridPos(GridPos gridPos)
    {
        CurrentGridPos = gridPos;
    }

    /// <summary>
    /// Only the last node becomes the new grid position, and an empty path throws on the index.
    /// </summary>
    public void MoveAlongPath(List<INode> path)
    {
        GridPos gridPos = new GridPos();
        gridPos.x = path[path.Count - 1].PosX;
        gridPos.y = path[path.Count - 1].PosY;
        UpdateGridPos(gridPos);
    }

    private void OnMouseDown()
    {
        if (BattleModel.PlayerMovesRemaining == 0)
        {
            return;
        }
        SystemModel.EventManager.TriggerEvent(new PlayerTouchedEvent(this));
    }

    private void OnMouseUp()
    {
        if (BattleModel.PlayerMovesRemaining == 0)
        {
            return;
        }
        // The release point is converted from screen to world space, so it can land on a tile
        // other than the fighter that was pressed.
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        HighlightTileView tileTouched = GetHightlightTileAtPositon(pos);
        if (tileTouched != null)
        {
            PerformAction(tileTouched);
        }
  	}

    private void PerformAction (HighlightTileView tileView)
    {
        // A time scale of zero counts as paused, and no action is taken.
        if (Time.timeScale == 0)
        {
            return;
        }

        // REDUCE_MOVE_PIECES fires for every action, whether it is a move or an attack.
        SystemModel.EventManager.TriggerEvent(new BattleUIEvent(BattleUIEventEnum.HIDE_WARRIOR_STATUS_BAR));
        SystemModel.EventManager.TriggerEvent(new BattleUIEvent(BattleUIEventEnum.REDUCE_MOVE_PIECES));

        if (tileView.TileType == TileTypeEnum.WalkableHighlight)
        {
            SystemModel.EventManager.TriggerEvent(new MoveWarriorEvent(BattleModel.CurrentSelectedWarrior, tileView.CurrentGridPos));
        }
        else
        {
            // Any highlight that is not walkable means an attack. A breakable at that cell,
            // indexed by row y and then column x, is the target; otherwise the target is taken to
            // be a warrior.
            ITileView[][] breakableMatrix = BattleModel.GridController.GetMatrixByType(MatrixType.BREAKABLE_MATRIX);
            if (breakableMatrix[tileView.CurrentGridPos.y][tileView.CurrentGridPos.x] != null)
            {
                SystemModel.EventManager.TriggerEvent(new AttackBreakableEvent(BattleModel.CurrentSelectedWarrior, tileView.CurrentGridPos));
            }
            else
            {
                SystemModel.EventManager.TriggerEvent(new AttackWarriorEvent(BattleModel.CurrentSelectedWarrior, tileView.CurrentGridPos));
            }
        }

        SystemModel.EventManager.TriggerEvent(new CombatEvent(CombatEventEnum.PLAY_ANIMS));
        // Highlights are cleared through an object found by the name GridView, which must exist in
        // the scene.
        GridView gridView = GameObject.Find("GridView").GetComponent<GridView>();
        gridView.floorContainerView.ResetHighlights();
    }

    private static HighlightTileView GetHightlightTileAtPositon(Vector2 pos)
    {
        // Returns the first highlight, in list order, whose sprite bounds contain the point, or
        // null when none does.
        foreach(HighlightTileView highlight in BattleModel.Highlights)
        {
            Bounds bds = highlight.GetComponentInChildren<SpriteRenderer>().bounds;
            if(bds.Contains(pos))
            {
                return highlight;
            }
        }
        return null;
    }

}

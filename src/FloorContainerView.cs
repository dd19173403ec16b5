/*
 * Lays the floor layer and manages every highlight overlay drawn on the board. Initialise caches
 * the current wave data and the warrior, breakable and wall matrices from GridController, then
 * places one floor tile per cell. Each highlight method clones the highlight prefab under
 * highlightsContainer and records the clone in one of three lists: walkable, attackable or boss.
 * The matching reset method later destroys the clones in that list. HighlightAttackableTiles
 * combines the cached matrices: enemies and breakables become targets, and walls that block line
 * of sight cut the scan short.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FloorContainerView : MonoBehaviour, IGridContainerView
{
    [SerializeField]
    private GameObject highlightsContainer;

    [SerializeField]
    private FloorTileView floorTileView;

    [SerializeField]
    private HighlightTileView higlightTileView;

    /// <summary>
    /// These hold references to GridController's shared arrays, indexed [y][x], and this view only
    /// reads them. Because they are the same arrays, wall, breakable and warrior entries that other
    /// views add after this Initialise are still seen.
    /// </summary>
    private ITileView[][] _warriorsMatrix;
    private ITileView[][] _destructablesMatrix;
    private ITileView[][] _wallMatrix;
    private WaveData _waveData;

    /// <summary>
    /// The walkable list also holds clones from HighlightSingleTile. ResetHighlights empties this
    /// list and the attackable list, while boss clones are removed only by ResetBossHighlights.
    /// </summary>
    private readonly List<GameObject> _walkableHighlights = new List<GameObject>();
    private readonly List<GameObject> _attackableHighlights = new List<GameObject>();
    private readonly List<GameObject> _bossHighlights = new List<GameObject>();

    public void Initialise()
    {
        _waveData = BattleModel.GetCurrentWaveData();
        _warriorsMatrix = BattleModel.GridController.GetMatrixByType(MatrixType.WARRIOR_MATRIX);
        _destructablesMatrix = BattleModel.GridController.GetMatrixByType(MatrixType.BREAKABLE_MATRIX);
        _wallMatrix = BattleModel.GridController.GetMatrixByType(MatrixType.WALL_MATRIX);

        BuildFloor();
    }

    private void BuildFloor()
    {
        // Unlike walls, traps and breakables, floor values are used as indices directly with no
        // minus one. Every cell therefore gets a floor tile, and a value of 0 selects
        // GetFloor()[0].
        var floorMatrix = _waveData.floorMatrix;

        for (var y = 0; y < BattleModel.Rows; y++)
        {
            for (var x = 0; x < BattleModel.Columns; x++)
            {
                // Column x maps to world x = TileSize * x and row y maps to world y = -TileSize *
                // y, so rows grow downward. With TileSize 1, cell (3,2) sits at (3,-2).
                var clone = Instantiate(floorTileView.gameObject, new Vector3(GameModel.TileSize * x, -GameModel.TileSize * y, 0), Quaternion.identity) as GameObject;
                if (clone == null)
                {
                    throw new System.NullReferenceException("Floor tile is null, when it shouldn't be.");
                }
                clone.name = string.Format("{0}x{1}", x, y);
                clone.transform.parent = transform;

                var pos = new GridPos { x = x, y = y };
                var tileView = clone.GetComponent<FloorTileView>();
                var tileData = BattleModel.BattleEnvironmentView.Tiles.GetFloor()[floorMatrix[y][x]];
                tileView.Setup(pos, tileData);
            }
        }
    }

    /// <summary>
    /// Places one WalkableHighlight per position, tracks it for ResetHighlights, and also registers
    /// its view in BattleModel.Highlights, which ResetHighlights clears.
    /// </summary>
    public void HighlightWalkableTiles(List<GridPos> walkableTiles)
    {
        foreach (var walkablePos in walkableTiles)
        {
            var clone = Instantiate(higlightTileView.gameObject, new Vector3(GameModel.TileSize * walkablePos.x, -GameModel.TileSize * walkablePos.y, 0), Quaternion.identity) as GameObject;
            if (clone == null)
            {
                throw new System.NullReferenceException(string.Format("Highlight tile at {0}x{1} is null.", walkablePos.x, walkablePos.y));
            }
            clone.name = string.Format("{0}x{1}", walkablePos.x, walkablePos.y);
            // SetParent with worldPositionStays false turns the instantiated position into a local
            // position under highlightsContainer. Highlights therefore sit relative to that
            // container, not to the world origin.
            clone.transform.SetParent(highlightsContainer.transform, false);

            var highlightTileView = clone.GetComponent<HighlightTileView>();
            highlightTileView.Setup(walkablePos, TileTypeEnum.WalkableHighlight);
            _walkableHighlights.Add(clone);

            BattleModel.Highlights.Add(highlightTileView);
        }
    }

    /// <summary>
    /// AoE cells get AOEHighlight and target cells get TargetHighlight, and both go into the
    /// attackable list. Unlike walkable and attack-range highlights, they are not added to
    /// BattleModel.Highlights.
    /// </summary>
    public void HighlightAoeTiles(List<GridPos> aoeTiles, List<GridPos> targets, bool alternatePattern)
    {
        foreach (var pos in aoeTiles)
        {
            var clone = Instantiate(higlightTileView.gameObject, new Vector3(GameModel.TileSize * pos.x, -GameModel.TileSize * pos.y, 0), Quaternion.identity) as GameObject;
            if (clone == null)
            {
                throw new System.NullReferenceException(string.Format("Highlight tile at {0}x{1} is null.", pos.x, pos.y));
            }
            clone.name = string.Format("{0}x{1}", pos.x, pos.y);
            clone.transform.SetParent(highlightsContainer.transform, false);

            var highlightTileView = clone.GetComponent<HighlightTileView>();
            highlightTileView.Setup(pos, TileTypeEnum.AOEHighlight);
            // Only the AoE tiles have their animation flipped; target tiles keep the default
            // animation.
            if (alternatePattern)
            {
                highlightTileView.FlipAnimationValues();
            }
            _attackableHighlights.Add(clone);
        }

        foreach (var pos in targets)
        {
            var clone = Instantiate(higlightTileView.gameObject, new Vector3(GameModel.TileSize * pos.x, -GameModel.TileSize * pos.y, 0), Quaternion.identity) as GameObject;
            if (clone == null)
            {
                throw new System.NullReferenceException(string.Format("Highlight tile at {0}x{1} is null.", pos.x, pos.y));
            }
            clone.name = string.Format("{0}x{1}", pos.x, pos.y);
            clone.transform.SetParent(highlightsContainer.transform, false);

            var highlightTileView = clone.GetComponent<HighlightTileView>();
            highlightTileView.Setup(pos, TileTypeEnum.TargetHighlight);

            _attackableHighlights.Add(clone);
        }
    }

    /// <summary>
    /// Highlights one tile of any type and files it in the walkable list, so ResetHighlights
    /// removes it. It is not added to BattleModel.Highlights.
    /// </summary>
    public void HighlightSingleTile(GridPos gridPos, TileTypeEnum tileType)
    {
        var clone = Instantiate(higlightTileView.gameObject, new Vector3(GameModel.TileSize * gridPos.x, -GameModel.TileSize * gridPos.y, 0), Quaternion.identity) as GameObject;
        if (clone == null)
        {
            throw new System.NullReferenceException(string.Format("Highlight tile at {0}x{1} is null.", gridPos.x, gridPos.y));
        }
        clone.name = string.Format("{0}x{1}", gridPos.x, gridPos.y);
        clone.transform.SetParent(highlightsContainer.transform, false);

        var highlight = clone.GetComponent<HighlightTileView>();
        highlight.Setup(gridPos, tileType);
        _walkableHighlights.Add(clone);
    }

    /// <summary>
    /// Boss highlights are kept apart so that ResetHighlights leaves them in place; only
    /// ResetBossHighlights destroys them.
    /// </summary>
    public void HighlightBossTiles(List<GridPos> tiles, TileTypeEnum tileType)
    {
        foreach (var pos in tiles)
        {
            var clone = Instantiate(higlightTileView.gameObject, new Vector3(GameModel.TileSize * pos.x, -GameModel.TileSize * pos.y, 0), Quaternion.identity) as GameObject;
            if (clone == null)
            {
                throw new System.NullReferenceException(string.Format("Highlight tile at {0}x{1} is null.", pos.x, pos.y));
            }
            clone.name = string.Format("{0}x{1}", pos.x, pos.y);
            clone.transform.SetParent(highlightsContainer.transform, false);

            var highlightTileView = clone.GetComponent<HighlightTileView>();
            highlightTileView.Setup(pos, tileType);
            _bossHighlights.Add(clone);
        }
    }

    /// <summary>
    /// Destroys the GameObjects and empties their lists.
    /// </summary>
    public void ResetHighlights()
    {
        ResetWalkableHighlights();
        ResetAttackableEnemyHighlights();

        // The shared list is cleared as a whole here because it holds views from both walkable and
        // attackable highlights.
        BattleModel.Highlights.Clear();
    }

    public void ResetBossHighlights()
    {
        // Clearing the list after the Destroy calls drops the references, so a later reset does
        // not try to destroy the same objects again.
        foreach (var highlight in _bossHighlights)
        {
            Destroy(highlight);
        }
        _bossHighlights.Clear();
    }

    private void ResetWalkableHighlights()
    {
        foreach (var highlight in _walkableHighlights)
        {
            Destroy(highlight);
        }
        _walkableHighlights.Clear();
    }

    private void ResetAttackableEnemyHighlights()
    {
        foreach (var highlight in _attackableHighlights)
        {
            Destroy(highlight);
        }
        _attackableHighlights.Clear();
    }

    /// <summary>
    /// Highlights the enemies and breakables in attackableArea that the origin can see. It first
    /// scans four straight lines from the origin, then four diagonal quadrants, and a wall that
    /// blocks line of sight cuts each scan short. startPos is inclusive and endPos is exclusive,
    /// matching the loop bounds.
    /// </summary>
    public void HighlightAttackableTiles(GridSubSection attackableArea)
    {
        // These are only candidates. A candidate is highlighted once a scan reaches its cell
        // before hitting a blocking wall.
        var tiles = ProcessAttackableTilesToHighlight(attackableArea);

        // Vertical Up
        var originX = attackableArea.origin.x;
        var originY = attackableArea.origin.y;
        var wallFound = false;
        // Each straight scan starts at the origin cell itself and stops at the first blocking
        // wall. The wall's cell is not highlighted, and cells beyond it stay unlit even if they
        // hold targets.
        for (var y = originY; y >= attackableArea.startPos.y; y--)
        {
            wallFound = CheckIfWallBlocksLineOfSight(originX, y);
            if (wallFound)
            {
                break;
            }
            if (tiles.Contains(new GridPos { x = originX, y = y }))
            {
                CreateAttackableHightlight(originX, y);
            }
        }
        // Vertical Down
        for (var y = originY; y < attackableArea.endPos.y; y++)
        {
            wallFound = CheckIfWallBlocksLineOfSight(originX, y);
            if (wallFound)
            {
                break;
            }
            if (tiles.Contains(new GridPos { x = originX, y = y }))
            {
                CreateAttackableHightlight(originX, y);
            }
        }
        // Horizontal Left
        for (var x = originX; x >= attackableArea.startPos.x; x--)
        {
            wallFound = CheckIfWallBlocksLineOfSight(x, originY);
            if (wallFound)
            {
                break;
            }
            if (tiles.Contains(new GridPos { x = x, y = originY }))
            {
                CreateAttackableHightlight(x, originY);
            }
        }
        // Horizontal Right
        for (var x = originX; x < attackableArea.endPos.x; x++)
        {
            wallFound = CheckIfWallBlocksLineOfSight(x, originY);
            if (wallFound)
            {
                break;
            }
            if (tiles.Contains(new GridPos { x = x, y = originY }))
            {
                CreateAttackableHightlight(x, originY);
            }
        }
        // Left Up
        wallFound = false;
        // Quadrant scans skip the origin's row and column, which the straight scans already
        // covered. The outer loop walks columns away from the origin and the inner loop walks rows
        // away from it. A blocking wall ends the current column and, through the check at the top
        // of the outer loop, every remaining column in the quadrant. For example, with the origin
        // at (4,4) and a wall at (3,2), the scan checks (3,3), stops at (3,2), and never scans
        // column 2. wallFound is reset before each quadrant because the outer loop reads it before
        // the first assignment.
        for (var x = originX - 1; x >= attackableArea.startPos.x; x--)
        {
            if (wallFound)
            {
                break;
            }
            for (var y = originY - 1; y >= attackableArea.startPos.y; y--)
            {
                wallFound = CheckIfWallBlocksLineOfSight(x, y);
                if (wallFound)
                {
                    break;
                }
                if (tiles.Contains(new GridPos { x = x, y = y }))
                {
                    CreateAttackableHightlight(x, y);
                }
            }
        }
        // Right Up
        wallFound = false;
        for (var x = originX + 1; x < attackableArea.endPos.x; x++)
        {
            if (wallFound)
            {
                break;
            }
            for (var y = originY - 1; y >= attackableArea.startPos.y; y--)
            {
                wallFound = CheckIfWallBlocksLineOfSight(x, y);
                if (wallFound)
                {
                    break;
                }
                if (tiles.Contains(new GridPos { x = x, y = y }))
                {
                    CreateAttackableHightlight(x, y);
                }
            }
        }
        // Right Down
        wallFound = false;
        for (var x = originX + 1; x < attackableArea.endPos.x; x++)
        {
            if (wallFound)
            {
                break;
            }
            for (var y = originY + 1; y < attackableArea.endPos.y; y++)
            {
                wallFound = CheckIfWallBlocksLineOfSight(x, y);
                if (wallFound)
                {
                    break;
                }
                if (tiles.Contains(new GridPos { x = x, y = y }))
                {
                    CreateAttackableHightlight(x, y);
                }
            }
        }
        // Left Down
        wallFound = false;
        for (var x = originX - 1; x >= attackableArea.startPos.x; x--)
        {
            if (wallFound)
            {
                break;
            }
            for (var y = originY + 1; y < attackableArea.endPos.y; y++)
            {
                wallFound = CheckIfWallBlocksLineOfSight(x, y);
                if (wallFound)
                {
                    break;
                }
                if (tiles.Contains(new GridPos { x = x, y = y }))
                {
                    CreateAttackableHightlight(x, y);
                }
            }
        }
    }

    /// <summary>
    /// Lists every cell in the subsection that holds an Enemy in the warrior matrix or a Breakable
    /// in the breakable matrix. Player warriors share the warrior matrix and are left out by the
    /// TileType check.
    /// </summary>
    private List<GridPos> ProcessAttackableTilesToHighlight(GridSubSection subSection)
    {
        var attackableTiles = new List<GridPos>();

        for (var y = subSection.startPos.y; y < subSection.endPos.y; y++)
        {
            for (var x = subSection.startPos.x; x < subSection.endPos.x; x++)
            {
                var tileCheck = _warriorsMatrix[y][x];
                if (tileCheck != null && tileCheck.TileType == TileTypeEnum.Enemy)
                {
                    attackableTiles.Add(new GridPos { x = x, y = y });
                }

                tileCheck = _destructablesMatrix[y][x];
                if (tileCheck != null && tileCheck.TileType == TileTypeEnum.Breakable)
                {
                    attackableTiles.Add(new GridPos { x = x, y = y });
                }
            }
        }

        return attackableTiles;
    }

    /// <summary>
    /// Each clone goes into both the attackable list and BattleModel.Highlights, so ResetHighlights
    /// removes it from both.
    /// </summary>
    private void CreateAttackableHightlight(int x, int y)
    {
        var clone = Instantiate(higlightTileView.gameObject, new Vector3(GameModel.TileSize * x, -GameModel.TileSize * y, 0), Quaternion.identity) as GameObject;
        if (clone == null)
        {
            throw new System.NullReferenceException(string.Format("Highlight tile at {0}x{1} is null.", x, y));
        }
        clone.name = string.Format("{0}x{1}", x, y);
        clone.transform.SetParent(highlightsContainer.transform, false);

        var highlight = clone.GetComponent<HighlightTileView>();
        highlight.Setup(new GridPos { x = x, y = y }, TileTypeEnum.TargetHighlight);
        _attackableHighlights.Add(clone);

        BattleModel.Highlights.Add(highlight);
    }

    /// <summary>
    /// A scan stops only at a WallTileView whose BlocksLineOfSight is set. Empty cells, other tile
    /// types and breakables never block it.
    /// </summary>
    private bool CheckIfWallBlocksLineOfSight(int x, int y)
    {
        var wallTile = _wallMatrix[y][x] as WallTileView;
        return wallTile != null && wallTile.BlocksLineOfSight;
    }
}

/*
 * Holds the board's shared state: a pathfinding grid of walkability, plus one Rows-by-Columns tile
 * matrix per MatrixType value, stored under the enum name and indexed [y][x]. The container views
 * fetch these matrices with GetMatrixByType and fill them, and they mark blocked cells through
 * SetTileAsWalkable. Path queries read that walkability back. BattleModel.Columns and Rows must be
 * set before construction, because the grid and the matrices are sized from them once.
 */
using System;
using PathFinding;
using System.Collections.Generic;
using UnityEngine;

public class GridController
{
    private readonly IGrid _grid;
    private readonly AStarPathFinder _finder;

    public GridController()
    {
        _grid = new PathFinding.Grid(BattleModel.Columns, BattleModel.Rows, null);
        // With no diagonal movement and a Manhattan heuristic, paths step one orthogonal cell at a
        // time.
        _finder = new AStarPathFinder(false, true, DiagonalMovement.NEVER, HeuristicMode.Manhattan, 1);

        GridMatrices = new Dictionary<string, ITileView[][]>();
        GridBounds = new GridPos
        {
            x = BattleModel.Columns,
            y = BattleModel.Rows
        };

        CreateGridMatrices();
    }

    /// <summary>
    /// Holds Columns in x and Rows in y; both are exclusive upper bounds for cell coordinates.
    /// </summary>
    public GridPos GridBounds { get; private set; }

    public Dictionary<string, ITileView[][]> GridMatrices { get; private set; }

    private void CreateGridMatrices()
    {
        foreach (var type in Enum.GetValues(typeof(MatrixType)))
        {
            var newMatrix = new ITileView[BattleModel.Rows][];

            for (var y = 0; y < BattleModel.Rows; y++)
            {
                newMatrix[y] = new ITileView[BattleModel.Columns];

                for (var x = 0; x < BattleModel.Columns; x++)
                {
                    newMatrix[y][x] = null;
                }
            }

            GridMatrices.Add(type.ToString(), newMatrix);
        }
    }

    public ITileView[][] GetMatrixByType(MatrixType type)
    {
        if (!GridMatrices.ContainsKey(type.ToString()))
        {
            throw new KeyNotFoundException(type + " was not found");
        }
        return GridMatrices[type.ToString()];
    }

    public void SetTileAsWalkable(GridPos pos, bool isWalkable)
    {
        _grid.SetWalkableAt(pos.x, pos.y, isWalkable);
    }

    /// <summary>
    /// Moves the entry at startPos to endPos and empties startPos, overwriting whatever was at
    /// endPos. If the two positions are equal, the cell ends up null.
    /// </summary>
    public void SwapTileInMatrix(MatrixType matrixType, GridPos startPos, GridPos endPos)
    {
        var matrix = GridMatrices[matrixType.ToString()];
        matrix[endPos.y][endPos.x] = matrix[startPos.y][startPos.x];

        matrix[startPos.y][startPos.x] = null;
    }

    /// <summary>
    /// The search runs on _grid.Clone() rather than on _grid itself, using the subsection's
    /// startPos and endPos as the two ends of the path.
    /// </summary>
    public List<INode> GetPathFor(GridSubSection subsection)
    {
        return _finder.FindPath(subsection.startPos.x, subsection.startPos.y, subsection.endPos.x, subsection.endPos.y, _grid.Clone());
    }

    /// <summary>
    /// Collects the cells within range steps of centerPos. It paths from centerPos to each cell in
    /// the subsection and keeps only path entries 0 to range, skipping duplicates and centerPos
    /// itself. For example, with range 2, only path[0], path[1] and path[2] of each path are
    /// considered.
    /// </summary>
    public List<GridPos> CalculateTilesFromSubSection(GridSubSection subSection, GridPos centerPos, int range)
    {
        var tiles = new List<GridPos>();
        for (var y = subSection.startPos.y; y < subSection.endPos.y; y++)
        {
            for (var x = subSection.startPos.x; x < subSection.endPos.x; x++)
            {
                var path = _finder.FindPath(centerPos.x, centerPos.y, x, y, _grid.Clone());
                for (var i = 0; i < path.Count; i++)
                {
                    if (i > range)
                    {
                        continue;
                    }
                    var pos = new GridPos
                    {
                        x = path[i].PosX,
                        y = path[i].PosY,
                    };
                    if (tiles.Contains(pos) || (pos.x == centerPos.x && pos.y == centerPos.y))
                    {
                        continue;
                    }
                    tiles.Add(pos);
                }
            }
        }

        return tiles;
    }
}

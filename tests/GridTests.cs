/*
 * Tests grid geometry without a scene: paths around unwalkable cells, tiles reachable within a
 * move range, areas clamped to the board, and attack patterns turned by direction. Grid writes the
 * board size into BattleModel before it builds a GridController, then marks the given cells
 * unwalkable.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GridTests
{
    private static GridController Grid(int columns, int rows, params (int x, int y)[] blocked)
    {
        BattleModel.Columns = columns;
        BattleModel.Rows = rows;
        var grid = new GridController();
        foreach (var b in blocked) grid.SetTileAsWalkable(new GridPos { x = b.x, y = b.y }, false);
        return grid;
    }

    private static GridPos P(int x, int y) { return new GridPos { x = x, y = y }; }

    [Fact]
    public void PathsGoAroundBlockedCells()
    {
        // A wall down column 1 with a gap at the bottom row.
        var grid = Grid(3, 3, (1, 0), (1, 1));
        // The only open cell in column 1 is (1,2). The path goes up the left column, crosses there
        // and comes down the right, seven cells counting both ends.
        var path = grid.GetPathFor(new GridSubSection { startPos = P(0, 0), endPos = P(2, 0) });

        var cells = path.ConvertAll(n => (n.PosX, n.PosY));
        Assert.Equal(new[] { (0, 0), (0, 1), (0, 2), (1, 2), (2, 2), (2, 1), (2, 0) }, cells.ToArray());
        // A blocked end cell gives an empty path.
        Assert.Empty(grid.GetPathFor(new GridSubSection { startPos = P(0, 0), endPos = P(1, 1) }));
    }

    [Fact]
    public void ReachableTilesStayWithinRangeAndOffBlockedCells()
    {
        var grid = Grid(5, 5, (2, 1), (1, 2));
        var area = GridUtils.CalculateGridArea(P(2, 2), GridUtils.CalculateBreadth(2), 2, grid.GridBounds);
        var tiles = grid.CalculateTilesFromSubSection(area, P(2, 2), 2);

        Assert.DoesNotContain(P(2, 2), tiles);
        Assert.DoesNotContain(P(2, 1), tiles);
        Assert.DoesNotContain(P(1, 2), tiles);
        // (1,1) is two steps away but only round the blocked cells, in four.
        Assert.DoesNotContain(P(1, 1), tiles);
        // (3,1) is two steps away through (3,2), and (2,4) is two steps straight along (2,3).
        Assert.Contains(P(3, 1), tiles);
        Assert.Contains(P(2, 4), tiles);
        Assert.Equal(tiles.Count, new HashSet<GridPos>(tiles).Count);
    }

    [Fact]
    public void GridAreasAreClampedToTheBoard()
    {
        var max = P(8, 6);
        // Each expected area starts at the centre minus the range and ends one breadth past that
        // start, clamped to 0 and max. (4,3) gives (2,1) to (7,6). (1,0) gives (-1,-2) to (4,3),
        // clamped to start at (0,0). (7,5) gives (5,3) to (10,8), clamped to end at (8,6).
        var middle = GridUtils.CalculateGridArea(P(4, 3), 5, 2, max);
        Assert.Equal((P(2, 1), P(7, 6)), (middle.startPos, middle.endPos));

        var corner = GridUtils.CalculateGridArea(P(1, 0), 5, 2, max);
        Assert.Equal((P(0, 0), P(4, 3)), (corner.startPos, corner.endPos));

        var far = GridUtils.CalculateGridArea(P(7, 5), 5, 2, max);
        Assert.Equal((P(5, 3), P(8, 6)), (far.startPos, far.endPos));
    }

    [Fact]
    public void AttackPatternsTurnWithTheDirection()
    {
        var right = new List<Vector2> { new Vector2(1, 0), new Vector2(2, 1) };
        var pattern = new ElementalAttackPattern(true, right);

        // The pattern is written facing +x. Facing left negates x. Facing up (0,-1) maps (a,b) to
        // (b,-a), so (2,1) becomes (1,-2). Facing down maps (a,b) to (b,a).
        Assert.Equal(new[] { new Vector2(-1, 0), new Vector2(-2, 1) }, pattern.GetAoePattern(new Vector2(-1, 0)).ToArray());
        Assert.Equal(new[] { new Vector2(0, -1), new Vector2(1, -2) }, pattern.GetAoePattern(new Vector2(0, -1)).ToArray());
        Assert.Equal(new[] { new Vector2(0, 1), new Vector2(1, 2) }, pattern.GetAoePattern(new Vector2(0, 1)).ToArray());
        Assert.Equal(("up", "down", ""), (pattern.GetDirectionSuffix(new Vector2(0, -1)), pattern.GetDirectionSuffix(new Vector2(0, 1)), pattern.GetDirectionSuffix(new Vector2(1, 0))));
        // Two offsets in four directions make eight squares.
        Assert.Equal(8, pattern.GetAllAoeSquares().Count);

        var fixedPattern = new ElementalAttackPattern(false, right);
        // A pattern that does not turn returns the very list it was given, both for any direction
        // and for all squares.
        Assert.Same(right, fixedPattern.GetAoePattern(new Vector2(-1, 0)));
        Assert.Same(right, fixedPattern.GetAllAoeSquares());
    }
}

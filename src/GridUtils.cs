/*
 * Computes the square area around a grid cell that range-based checks scan, clamped to the board's
 * bounds.
 */
using UnityEngine;

public static class GridUtils
{
    /// <summary>
    /// startPos is inclusive and endPos is exclusive. With range 2, breadth 5 and maxPos.x 8: x = 4
    /// gives 2 to 7, x = 1 clamps to 0 to 4, and x = 7 gives 5 to 8.
    /// </summary>
    public static GridSubSection CalculateGridArea(GridPos gridPos, int breadth, int range, GridPos maxPos)
    {
        var subSection = new GridSubSection { origin = gridPos };

        if (gridPos.x - range < 0)
        {
            subSection.startPos.x = 0;
            subSection.endPos.x = Mathf.Min(gridPos.x - range + breadth, maxPos.x);
        }
        else if (gridPos.x + range > maxPos.x - 1)
        {
            subSection.startPos.x = gridPos.x - range;
            subSection.endPos.x = maxPos.x;
        }
        else
        {
            subSection.startPos.x = gridPos.x - range;
            subSection.endPos.x = subSection.startPos.x + breadth;
        }

        if (gridPos.y - range < 0)
        {
            subSection.startPos.y = 0;
            subSection.endPos.y = Mathf.Min(gridPos.y - range + breadth, maxPos.y);
        }
        else if (gridPos.y + range > maxPos.y - 1)
        {
            subSection.startPos.y = gridPos.y - range;
            subSection.endPos.y = maxPos.y;
        }
        else
        {
            subSection.startPos.y = gridPos.y - range;
            subSection.endPos.y = subSection.startPos.y + breadth;
        }

        return subSection;
    }

    /// <summary>
    /// This is the width of a square reaching range cells out from its centre on each side; range 2
    /// gives 5.
    /// </summary>
    public static int CalculateBreadth(int range)
    {
        return (range * 2) + 1;
    }
}

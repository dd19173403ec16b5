/// <summary>
/// A cell of the battle grid: x is the column, y the row, counted down from the top.
/// </summary>
public struct GridPos
{
    public int x;
    public int y;
}

/// <summary>
/// A rectangle of the grid around an origin; endPos is exclusive.
/// </summary>
public struct GridSubSection
{
    public GridPos origin;
    public GridPos startPos;
    public GridPos endPos;
}

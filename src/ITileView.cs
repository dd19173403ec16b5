/// <summary>
/// A view that sits on one cell of the grid.
/// </summary>
public interface ITileView
{
    GridPos CurrentGridPos { get; }
    TileTypeEnum TileType { get; }
    void Setup(GridPos gridPos);
}

/// <summary>
/// A grid layer that builds its tiles from the current wave.
/// </summary>
public interface IGridContainerView
{
    void Initialise();
}

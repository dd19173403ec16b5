/*
 * Builds the battle board by initialising each layer's container view, then centres the board by
 * moving this object's parent. Every layer reads the current wave data and
 * BattleModel.GridController, so both must be ready before Setup runs.
 */
using UnityEngine;

public class GridView : MonoBehaviour
{
    public FloorContainerView floorContainerView;
    public WallsContainerView wallContainerView;
    public WarriorsContainerView warriorsContainerView;
    public TrapsContainerView trapsContainerView;
    public BreakablesContainerView breakablesContainerView;

    public void Setup()
    {
        BuildGrid();
    }

    private void BuildGrid()
    {
        // Floor goes first and warriors last. Traps follow walls, so each trap's walkability is
        // written after the walls are placed.
        floorContainerView.Initialise();
        wallContainerView.Initialise();
        trapsContainerView.Initialise();
        breakablesContainerView.Initialise();
        warriorsContainerView.Initialise();
        
        AlignBoardOnScreen();
    }

    private void AlignBoardOnScreen()
    {
        // Columns - 1 is the distance between the first and last tile centres, so shifting left by
        // half of it centres the columns. With TileSize 1 and 9 columns, the parent moves to x =
        // -4 and the columns land at -4 to 4.
        var boardWidth = GameModel.TileSize * (BattleModel.Columns - 1);
        var boardHeight = GameModel.TileSize / 2f * (BattleModel.Rows + 1);
        transform.parent.position = new Vector3((-boardWidth / 2f), boardHeight / 2f + GameModel.BoardOffsetY);
    }
}

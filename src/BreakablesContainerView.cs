/*
 * Spawns breakable tiles from the current wave's breakables matrix and records each one in the
 * breakable matrix that GridController shares with the other container views. A cell value of 0
 * means empty, and a value n selects breakable data n - 1 from the environment's breakable list.
 * Every placed breakable marks its cell unwalkable. FloorContainerView later reads these same
 * entries to find attack targets.
 */
using UnityEngine;

public class BreakablesContainerView : MonoBehaviour, IGridContainerView
{
    [SerializeField]
    private BreakableTileView breakableTileView;

    private ITileView[][] _breakablesMatrix;
    private WaveData _waveData;

    public void Initialise()
    {
        _waveData = BattleModel.GetCurrentWaveData();

        _breakablesMatrix = BattleModel.GridController.GetMatrixByType(MatrixType.BREAKABLE_MATRIX);

        CreateBreakables();
    }

    private void CreateBreakables() { 
        var breakables = _waveData.breakablesMatrix;
        for (var y = 0; y < BattleModel.Rows; y++)
        {
            for (var x = 0; x < BattleModel.Columns; x++)
            {
                var pos = new GridPos { x = x, y = y };
                // Values are one-based, so 3 selects GetBreakables()[2]. A value of 0, or any
                // negative value, gives an index below 0 and the cell is skipped.
                var typeId = breakables[pos.y][pos.x] - 1;
                if (typeId < 0)
                {
                    continue;
                }

                var clone = Instantiate(breakableTileView.gameObject, new Vector3(GameModel.TileSize * x, -GameModel.TileSize * y, 0), Quaternion.identity) as GameObject;
                if (clone == null)
                {
                    throw new System.NullReferenceException("Wall tile is null, when it shouldn't be.");
                }
                clone.name = string.Format("{0}x{1}", pos.x, pos.y);
                clone.transform.parent = transform;

                var breakableTile = clone.GetComponent<BreakableTileView>();
                var tileData = BattleModel.BattleEnvironmentView.Tiles.GetBreakables()[typeId];
                breakableTile.Setup(pos, tileData);

                // Breakables always block movement, whatever their tile data says.
                BattleModel.GridController.SetTileAsWalkable(pos, false);
                _breakablesMatrix[y][x] = breakableTile;
            }
        }
    }
}

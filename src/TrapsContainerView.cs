/*
 * Places trap tiles from the current wave's traps matrix and records each one in GridController's
 * shared trap matrix. A cell value of 0 means no trap, and a value n selects trap data n - 1 from
 * the environment's trap list. Unlike walls and breakables, each trap sets its cell's walkability
 * from its own IsWalkable, so a trap may leave its cell walkable.
 */
using UnityEngine;

public class TrapsContainerView : MonoBehaviour, IGridContainerView
{
    [SerializeField]
    private TrapTileView trapTileView;

    private ITileView[][] _trapMatrix;
    private WaveData _waveData;

    public void Initialise()
    {
        _waveData = BattleModel.GetCurrentWaveData();
        _trapMatrix = BattleModel.GridController.GetMatrixByType(MatrixType.TRAP_MATRIX);

        CreateTraps();
    }

    private void CreateTraps()
    {
        var traps = _waveData.trapsMatrix;
        for (var y = 0; y < BattleModel.Rows; y++)
        {
            for (var x = 0; x < BattleModel.Columns; x++)
            {
                var pos = new GridPos { x = x, y = y };
                // Values are one-based, so 2 selects GetTraps()[1]. Zero and negative values give
                // an index below 0 and are skipped.
                var typeId = traps[pos.y][pos.x] - 1;
                if (typeId < 0)
                {
                    continue;
                }

                var clone = Instantiate(trapTileView.gameObject, new Vector3(GameModel.TileSize * x, -GameModel.TileSize * y, 0), Quaternion.identity) as GameObject;
                if (clone == null)
                {
                    throw new System.NullReferenceException("Trap tile is null, when it shouldn't be.");
                }
                clone.name = string.Format("{0}x{1}", pos.x, pos.y);
                clone.transform.parent = transform;

                var trapTile = clone.GetComponent<TrapTileView>();
                var tileData = BattleModel.BattleEnvironmentView.Tiles.GetTraps()[typeId];
                trapTile.Setup(pos, tileData);

                // This overwrites any walkability set earlier for the cell, so it reflects the
                // trap alone.
                BattleModel.GridController.SetTileAsWalkable(pos, trapTile.IsWalkable);
                _trapMatrix[y][x] = trapTile;
            }
        }
    }
}

/*
 * Places wall tiles from the current wave's walls matrix and records each one in GridController's
 * shared wall matrix. A cell value of 0 means empty, and a value n selects wall data n - 1 from
 * the environment's wall list. Every wall marks its cell unwalkable. FloorContainerView reads this
 * same matrix to decide whether a wall blocks line of sight.
 */
using UnityEngine;

public class WallsContainerView : MonoBehaviour, IGridContainerView
{
    [SerializeField]
    private WallTileView wallTileView;

    private ITileView[][] _wallMatrix;
    private WaveData _waveData;

    public void Initialise()
    {
        _waveData = BattleModel.GetCurrentWaveData();
        _wallMatrix = BattleModel.GridController.GetMatrixByType(MatrixType.WALL_MATRIX);

        BuildWalls();
    }

    private void BuildWalls()
    {
        var walls = _waveData.wallsMatrix;
        for (var y = 0; y < BattleModel.Rows; y++)
        {
            for (var x = 0; x < BattleModel.Columns; x++)
            {
                var pos = new GridPos { x = x, y = y };
                // Values are one-based, so 1 selects GetWalls()[0]. Zero and negative values give
                // an index below 0 and are skipped.
                var typeId = walls[pos.y][pos.x] - 1;
                if (typeId < 0)
                {
                    continue;
                }

                var clone = Instantiate(wallTileView.gameObject, new Vector3(GameModel.TileSize * x, -GameModel.TileSize * y, 0), Quaternion.identity) as GameObject;
                if (clone == null)
                {
                    throw new System.NullReferenceException("Wall tile is null, when it shouldn't be.");
                }
                clone.name = string.Format("{0}x{1}", pos.x, pos.y);
                clone.transform.parent = transform;

                var wallTile = clone.GetComponent<WallTileView>();
                var tileData = BattleModel.BattleEnvironmentView.Tiles.GetWalls()[typeId];
                wallTile.Setup(pos, tileData);

                // Every wall blocks movement, whatever its tile data says; blocking sight is
                // decided separately by BlocksLineOfSight.
                BattleModel.GridController.SetTileAsWalkable(pos, false);
                _wallMatrix[y][x] = wallTile;
            }
        }
    }
}

/*
 * Spawns the party and the wave's enemies from the wave's two warrior matrices and records them in
 * GridController's shared warrior matrix. In both matrices, 0 means empty, the absolute value
 * minus one picks the party member or enemy type, and the sign sets facing. Each warrior is cloned
 * from BattleResources.warriorPrefabs by name and registered in BattleModel.Players or
 * BattleModel.Enemies. It is then stamped onto the grid: every cell it covers is marked unwalkable
 * and points to the same WarriorView. CreateNewWarrior is public, so enemies can also be spawned
 * after setup.
 */
using UnityEngine;

public class WarriorsContainerView : MonoBehaviour, IGridContainerView
{
    [SerializeField]
    private GameObject playerWarriorsContainer;

    [SerializeField]
    private GameObject enemyWarriorsContainer;

    private ITileView[][] _warriorMatrix;
    private WaveData _waveData;

    public void Initialise()
    {
        _waveData = BattleModel.GetCurrentWaveData();
        _warriorMatrix = BattleModel.GridController.GetMatrixByType(MatrixType.WARRIOR_MATRIX);

        CreatePlayerWarriors();
        CreateEnemyWarriors();
    }

    private void CreatePlayerWarriors()
    {
        var playerWarriorMap = _waveData.playerWarriorsMatrix;       
        var stats = BattleModel.PartyStatsList;

        var partyIndex = 0;

        for (var y = 0; y < BattleModel.Rows; y++)
        {
            for (var x = 0; x < BattleModel.Columns; x++)
            {
                var pos = new GridPos { x = x, y = y };
                var warriorValue = playerWarriorMap[y][x];

                // skip empty
                if (warriorValue == 0)
                {
                    continue;
                }

                // The absolute value picks the party member and the sign picks facing: -2 selects
                // member 1 facing WEST, and 2 selects the same member facing EAST.
                partyIndex = Mathf.Abs(warriorValue) - 1;

                if (partyIndex >= stats.Count)
                {
                    // A slot past the party size stays empty; later cells are still placed.
                    continue;
                }

                // A party member with zero health is not placed, and its cell stays empty in the
                // warrior matrix.
                if (stats[partyIndex].Health == 0)
                {
                    continue;
                }

                var warriorName = stats[partyIndex].WarriorName;

                var clone = Instantiate(
                    BattleModel.BattleResources.warriorPrefabs[warriorName], 
                    new Vector3(GameModel.TileSize * x, -GameModel.TileSize * y, 0), Quaternion.identity) as GameObject; 

                var direction = (warriorValue < 0 ? WarriorDirection.WEST : WarriorDirection.EAST);
                if (clone == null)
                {
                    throw new System.NullReferenceException("Warrior is null, when it shouldn't be.");
                }
                clone.transform.SetParent(playerWarriorsContainer.transform, false);
                clone.name = warriorName;

                var warriorView = clone.GetComponent<WarriorView>();
                warriorView.Setup(pos, stats[partyIndex], TileTypeEnum.Player, direction);

                BattleModel.Players.Add(warriorView);

                // Player warriors always take a single cell.
                OccupyGridWithWarrior(pos, new Vector2(1, 1), warriorView);
            }
        }
    }

    private void CreateEnemyWarriors()
    {
        var enemyMap = _waveData.enemyWarriorsMatrix;

        for (var y = 0; y < BattleModel.Rows; y++)
        {
            for (var x = 0; x < BattleModel.Columns; x++)
            {
                var pos = new GridPos { x = x, y = y };
                var warriorValue = enemyMap[y][x];

                // skip empty
                if (warriorValue == 0)
                {
                    continue;
                }

                var enemyTypeIndex = System.Math.Abs(warriorValue) - 1;
                // Unlike a party slot, an enemy index past the enemy type list throws instead of
                // being skipped.
                if (enemyTypeIndex >= BattleModel.EnemyTypes.Count)
                {
                    throw new System.ArgumentOutOfRangeException("Enemy Index is greater than number of enemies for this battle.");
                }

                var warriorData = BattleModel.EnemyTypes[enemyTypeIndex];
                CreateNewWarrior(pos, warriorData, warriorValue);
            }
        }
    }

    /// <summary>
    /// warriorValue only sets facing: a negative value faces EAST, and zero or a positive value
    /// faces WEST, the opposite of the player mapping. The clone's BoxCollider2D is disabled. Stats
    /// come from the class attributes and enemyLevel.
    /// </summary>
    public void CreateNewWarrior(GridPos pos, EnemyBattleData warriorData, int warriorValue = 0)
    {
        var warriorName = warriorData.enemyName;
        var clone = Instantiate(
            BattleModel.BattleResources.warriorPrefabs[warriorName],
            new Vector3(GameModel.TileSize * pos.x, -GameModel.TileSize * pos.y, 0), Quaternion.identity) as GameObject;
        if (clone == null)
        {
            throw new System.NullReferenceException("Warrior is null, when it shouldn't be.");
        }
        clone.transform.SetParent(enemyWarriorsContainer.transform, false);

        var warriorView = clone.GetComponent<WarriorView>();
        warriorView.GetComponent<BoxCollider2D>().enabled = false;
        var direction = (warriorValue < 0 ? WarriorDirection.EAST : WarriorDirection.WEST);

        clone.name = warriorName + "-" + pos.x + "x" + pos.y;
        var classAttributes = GameModel.GetWarrior(warriorName).ClassAttributes;
        var stats = new WarriorStats(warriorName, classAttributes, warriorData.enemyLevel, warriorData.enemyLevel + 1);
        warriorView.Setup(pos, stats, TileTypeEnum.Enemy, direction);

        BattleModel.Enemies.Add(warriorView);

        // The footprint in tiles (width, height), counted right and down from pos. Wolves take 2x1
        // and the wolf boss takes 3x2.
        var footprint = new Vector2(1, 1);

        switch (classAttributes.enemyHandler)
        {
            case EnemyHandler.Wolf:
                footprint = new Vector2(2, 1);
                break;
            case EnemyHandler.WolfBoss:
                footprint = new Vector2(3, 2);
                break;
        }

        OccupyGridWithWarrior(pos, footprint, warriorView);
    }

    /// <summary>
    /// Marks every cell of the size.x by size.y block starting at startPos as unwalkable and points
    /// each one to warriorView. For example, a 3x2 wolf boss at (2,3) covers x 2 to 4 and y 3 to 4,
    /// six cells in all. The whole block must lie inside the matrix, or indexing it throws.
    /// </summary>
    private void OccupyGridWithWarrior(GridPos startPos, Vector2 size, WarriorView warriorView)
    {
        for (var i = 0; i < (int)size.x; i++)
        {
            for (var j = 0; j < (int)size.y; j++)
            {
                var pos = new GridPos();
                pos.x = startPos.x + i;
                pos.y = startPos.y + j;

                BattleModel.GridController.SetTileAsWalkable(pos, false);

                _warriorMatrix[pos.y][pos.x] = warriorView;
            }
        }
    }
}

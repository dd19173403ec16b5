/*
 * Checks multi-cell enemies in the cave battle. A wolf fills two grid cells and keeps both as it
 * moves. The boss fills six cells and marks nine tiles with area highlights, then on its turn it
 * hurts the party and clears the marks. Cells counts a warrior's entries in the warrior matrix,
 * and BossMarks counts the active area highlight tiles.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyHandlerTests
{
    private static int Cells(WarriorView warrior)
    {
        return BattleModel.GridController.GetMatrixByType(MatrixType.WARRIOR_MATRIX).Sum(row => row.Count(cell => cell == (ITileView)warrior));
    }

    private static int BossMarks()
    {
        return Object.FindObjectsOfType<HighlightTileView>().Count(h => h.TileType == TileTypeEnum.AOEHighlight && h.gameObject.activeInHierarchy);
    }

    [Fact]
    public void WolvesMoveWholeAndTheBossMarksThenStrikes()
    {
        TestEnv.StartBattle("2Cave", "node3");
        var wolf = BattleModel.Enemies[0];
        Assert.Equal(2, Cells(wolf));
        TestEnv.Do("wait 25");
        Assert.NotEqual(new GridPos { x = 5, y = 1 }, wolf.CurrentGridPos);
        Assert.Equal(2, Cells(wolf));

        TestEnv.Do("SkipWave");
        var boss = BattleModel.Enemies.Single();
        Assert.Equal(6, Cells(boss));
        Assert.Equal(9, BossMarks());

        int health = BattleModel.Players.Sum(p => p.Stats.Health);
        TestEnv.Do("wait 25");
        Assert.True(BattleModel.Players.Sum(p => p.Stats.Health) < health);
        Assert.Equal(new GridPos { x = 5, y = 2 }, boss.CurrentGridPos);
        Assert.Equal(0, BossMarks());
    }
}

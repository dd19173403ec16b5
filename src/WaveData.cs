using System.Collections.Generic;

/// <summary>
/// One wave of a battle as the manifest gives it; each matrix is indexed [row][column].
/// </summary>
public class WaveData
{
    public int[][] floorMatrix;
    public int[][] wallsMatrix;
    public int[][] trapsMatrix;
    public int[][] breakablesMatrix;
    public int[][] playerWarriorsMatrix;
    public int[][] enemyWarriorsMatrix;
    public int borderLayout;
    public InitialTurn initialTurn;
    public List<BattleItemDropData> destructableDrops = new List<BattleItemDropData>();
}

/*
 * Holds one battle's details (identifier, name, environment, wave count and recommended level) in
 * read-only fields set once by the constructor. ToString formats them all as one line of labelled
 * values.
 */
using System;

public class LevelDetailModel
{
    public readonly string battleId;
    public readonly string name;
    public readonly string environmentType;
    public readonly int waveCount;
    public readonly int recommendedLevel;

    public LevelDetailModel(string battleId, string name, string environmentType, int waveCount, int recommendedLevel)
    {
        this.battleId = battleId;
        this.name = name;
        this.environmentType = environmentType;
        this.waveCount = waveCount;
        this.recommendedLevel = recommendedLevel;
    }

    public override string ToString()
    {
        return String.Format("BattleID = {0}, Name = {1}, Environment = {2}, Waves = {3}, Level = {4}", battleId, name, environmentType, waveCount, recommendedLevel);
    }
}

using SimpleJSON;

/// <summary>
/// Reads the StatFactors data (the keys of the warrior config's factors) into GameModel.
/// </summary>
public class StatFactorsParser
{
    public void ParseConfig(string configText)
    {
        var factors = JSON.Parse(configText);
        GameModel.StatFactors = new StatFactors(
            factors["health"].AsInt,
            factors["manaLevel2"].AsInt,
            factors["manaLevel3"].AsInt,
            factors["physicalDamage"].AsInt,
            factors["elementalDamage"].AsInt,
            factors["critical"].AsFloat,
            factors["counter"].AsFloat,
            factors["block"].AsFloat,
            factors["blockAmount"].AsFloat,
            factors["criticalMultiplier"].AsFloat);
    }
}

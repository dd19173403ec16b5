/*
 * Loads the LevelDetails text asset from Resources and builds one LevelDetailModel for each entry
 * of its levels array. If two entries share a battle id, the later one replaces the earlier.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Reads the LevelDetails data into GameModel.LevelDetails, by battle id.
/// </summary>
public static class LevelDetailParser
{
    public static void Parse()
    {
        var asset = Resources.Load("LevelDetails") as TextAsset;
        var levelDetails = new Dictionary<string, LevelDetailModel>();
        foreach (JSONClass level in JSON.Parse(asset.text)["levels"].AsArray)
        {
            var model = new LevelDetailModel(level["battleId"].Value, level["name"].Value, level["environment"].Value, level["waves"].AsInt, level["recommendedLevel"].AsInt);
            levelDetails[model.battleId] = model;
        }
        // The dictionary is swapped in only after every level has been read, so an exception
        // partway through leaves the previous one in place.
        GameModel.LevelDetails = levelDetails;
    }
}

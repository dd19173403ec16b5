using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The player's save: string values by key, kept in a JSON file per user under
/// Application.persistentDataPath. A key the save lacks answers from the SaveDefaults data file.
/// </summary>
public static class PersistanceSystem
{
    private const string DEFAULT_USER = "local";
    private static JSONNode _save;
    private static JSONNode _defaults;

    /// <summary>
    /// The signed-in user whose save is used; "local" when nobody has signed in.
    /// </summary>
    public static string UserId { get; set; } = DEFAULT_USER;

    public static string GetValueFor(string key)
    {
        if (Save[key] != null)
        {
            return Save[key].Value;
        }
        return Defaults[key].Value;
    }

    public static void PersistData(string key, string value)
    {
        Save[key] = value;
        WriteSave();
    }

    public static void PersistData(string key, string[] values, string separator)
    {
        PersistData(key, string.Join(separator, values));
    }

    public static void DeleteUserSave(string userId)
    {
        File.Delete(SavePath(userId));
        _save = null;
    }

    public static void DeleteAllData()
    {
        if (Directory.Exists(Application.persistentDataPath))
        {
            foreach (var file in Directory.GetFiles(Application.persistentDataPath, "save-*.json"))
            {
                File.Delete(file);
            }
        }
        _save = null;
    }

    /// <summary>
    /// Replaces the save with the keys and values of a JSON object and loads it into the game.
    /// </summary>
    public static void DeserializeAndLoadData(string saveJSON)
    {
        _save = JSON.Parse(saveJSON).AsObject;
        WriteSave();
        LoadGameModel();
    }

    /// <summary>
    /// Fills GameModel's party, gold and completed map nodes from the save.
    /// </summary>
    public static void LoadGameModel()
    {
        GameModel.PartyModel = new PartyModel();
        GameModel.CurrencyModel = new CurrencyModel();
        GameModel.CompletedMapNodes = new List<string>();
        foreach (var node in GetValueFor("Completed_Nodes").Split(','))
        {
            if (node != string.Empty)
            {
                GameModel.CompletedMapNodes.Add(node);
            }
        }
        GameModel.LastCompletedMapNode = GetValueFor("Last_Level_Completed");
    }

    private static JSONNode Save
    {
        get
        {
            if (_save == null)
            {
                var path = SavePath(UserId);
                _save = File.Exists(path) ? JSON.Parse(File.ReadAllText(path)) : new JSONClass();
            }
            return _save;
        }
    }

    private static JSONNode Defaults
    {
        get
        {
            if (_defaults == null)
            {
                var asset = Resources.Load("SaveDefaults") as TextAsset;
                _defaults = asset == null ? new JSONClass() : JSON.Parse(asset.text);
            }
            return _defaults;
        }
    }

    private static string SavePath(string userId)
    {
        return Path.Combine(Application.persistentDataPath, string.Format("save-{0}.json", userId));
    }

    private static void WriteSave()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(SavePath(UserId), Save.ToString());
    }
}

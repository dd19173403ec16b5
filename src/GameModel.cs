/*
 * Holds game-wide data in static fields: conversations, warriors, tutorials, level details, stat
 * factors, party, currency, map progress and unlocked buffs. Registries are filled through the Add
 * methods and read back by key, and a missing key raises KeyNotFoundException. Completing a map
 * node updates the in-memory progress and also writes it through PersistanceSystem. Pausing works
 * through Unity's global time scale, which HighlightTileView checks before it acts on a click.
 */
using System;
using System.Collections.Generic;

public static class GameModel
{
    /// <summary>
    /// Returned by TileSize; HighlightTileView sizes its click collider from this value.
    /// </summary>
    const float BaseTileSize = 188f;
    public static string TutorialLevelId = "0Tutorial";

    /// <summary>
    /// Keyed by each conversation's id, and emptied only by RemoveConversationData.
    /// </summary>
    private static Dictionary<string, ConversationModel> _conversations =
        new Dictionary<string, ConversationModel>();

    private static List<string> _completedMapNodes = new List<string>();
    private static string _lastCompletedMapNode = string.Empty;
    private static ServicesModel _currentServicesModel = null;
    private static Dictionary<string, WarriorModel> _warriors = new Dictionary<string, WarriorModel>();

    private static Dictionary<string, TutorialModel> _tutorials = new Dictionary<string, TutorialModel>();
    private static Dictionary<string, LevelDetailModel> _levelDetails = new Dictionary<string, LevelDetailModel>();
    private static StatFactors _statFactors;

    static GameModel()
    {
        // Seeds the list so "manabuff" counts as unlocked before any SetBuffUnlocked call; the
        // public setter can replace the whole list.
        UnlockedBuffs = new List<string>() { "manabuff" };
    }

    public static GameState CurrenGameState { get; private set; }

    public static float BoardOffsetY { get { return 75f; } }

    public static List<string> CompletedMapNodes { get { return _completedMapNodes; } set { _completedMapNodes = value; } }

    public static string LastCompletedMapNode { get { return _lastCompletedMapNode; } set { _lastCompletedMapNode = value; } }

    public static Dictionary<string, TutorialModel> Tutorials { get { return _tutorials; } }

    public static StatFactors StatFactors { get {return _statFactors; } set { _statFactors = value; } }

    public static Dictionary<string, LevelDetailModel> LevelDetails {  get {  return _levelDetails; } set {  _levelDetails = value; } }
    
    public static PartyModel PartyModel { get; set; }
    public static CurrencyModel CurrencyModel { get; set; }
    public static List<string> UnlockedBuffs { get; set; }
    
    public static void AddConversationModel(ConversationModel conversation)
    {
        // Dictionary.Add throws on a duplicate id, unlike AddWarrior, which ignores duplicates.
        _conversations.Add(conversation.id, conversation);
    }

    public static ConversationModel GetConversationModel(string conversationId)
    {
        if (_conversations.ContainsKey(conversationId))
        {
            return _conversations[conversationId];
        }

        throw new KeyNotFoundException(
            string.Format("The conversation could not be found for key {0}.  Has it been loaded?", conversationId));
    }

    public static void RemoveConversationData()
    {
        // Replaces the dictionary instead of clearing it, so every conversation must be added
        // again before GetConversationModel can find it.
        _conversations = new Dictionary<string, ConversationModel>();
    }

    public static void AddServicesModel(ServicesModel servicesModel)
    {
        _currentServicesModel = servicesModel;
    }

    public static ServicesModel GetServicesModel()
    {
        try
        {
            return _currentServicesModel;
        }
        catch
        {
            throw new NullReferenceException("There is no services model stored.");
        }
    }
    
    public static void RemoveServiceModel()
    {
        _currentServicesModel = null;
    }

    public static void SetNodeCompleted(string nodeId)
    {
        // Only the first completion of a node is recorded, so a repeat call leaves
        // LastCompletedMapNode and the saved data unchanged.
        if (!_completedMapNodes.Contains(nodeId))
        {
            _completedMapNodes.Add(nodeId);
            LastCompletedMapNode = nodeId;
            PersistanceSystem.PersistData("Last_Level_Completed", nodeId);
            // Saves the full list joined with commas each time, not just the new node. For
            // example, completing "b" after "a" stores "a" and "b" together.
            PersistanceSystem.PersistData("Completed_Nodes", _completedMapNodes.ToArray(), ",");
        }
    }

    public static void SetBuffUnlocked(string buffName)
    {
        if (!UnlockedBuffs.Contains(buffName))
        {
            UnlockedBuffs.Add(buffName);
        }
    }

    public static void AddWarrior(WarriorModel warriorModel)
    {
        // Keys on WarriorName; the first model added under a name wins and later ones are silently
        // dropped.
        if (!_warriors.ContainsKey(warriorModel.WarriorName))
        {
            _warriors.Add(warriorModel.WarriorName, warriorModel);
        }
    }

    public static WarriorModel GetWarrior(string warriorName)
    {
        if (_warriors.ContainsKey(warriorName))
        {
            return _warriors[warriorName];
        }
         
        throw new KeyNotFoundException(string.Format("The warrior '{0}' could not be found.  Is it in the Warriors Config file?", warriorName));
    }

    public static void RemoveAllWarriors()
    {
        _warriors.Clear();
    }

    public static void PauseGame()
    {
        if (IsPaused)
        {
            return;
        }

        // A time scale of 0 freezes Unity's scaled time; the IsPaused guard makes repeated calls
        // harmless.
        UnityEngine.Time.timeScale = 0f;
        IsPaused = true;
    }

    public static void ResumeGame()
    {
        if (!IsPaused)
        {
            return;
        }

        // Always restores a scale of 1, not whatever scale was set before the pause.
        UnityEngine.Time.timeScale = 1f;
        IsPaused = false;
    }

    public static bool IsPaused { get; private set; }

    public static void UpdateGameState(GameState state)
    {
        CurrenGameState = state;
    }

    public static float TileSize { get { return BaseTileSize; } }
}

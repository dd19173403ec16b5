/*
 * Developer console commands live here: once Initialise has run, every method on this class marked
 * with the command-handler attribute can be typed by name in the debug console. The commands reach
 * into the global models (GameModel, SystemModel, BattleModel, PersistanceSystem) and look up
 * scene objects by name with GameObject.Find, so many of them only work while the right scene is
 * loaded. Two commands fetch JSON from a backend through BackendRequestManager and pass the result
 * to the battle or warrior parsers. The others switch audio, windows, currency, the party,
 * triggers and saves directly.
 */
using UnityEngine;
using Opencoding.CommandHandlerSystem;
using Opencoding.Console;

internal class Cheats
{
    /// <summary>
    /// This must run before any command can be used. It passes the class type, and every handler
    /// below is static.
    /// </summary>
    public static void Initialise()
    {
        CommandHandlers.RegisterCommandHandlers(typeof(Cheats));
    }

    [CommandHandler]
    static void CheatTest()
    {
        Debug.Log("You cheated!");
    }

    [CommandHandler]
    static void PlayConversation(string conversationId = "Tutorial1")
    {
        SystemModel.EventManager.TriggerEvent(new StartConversationEvent(conversationId, delegate {}));
        DebugConsole.IsVisible = false;
    }

    [CommandHandler]
    static void TestS3Battle(string battleId)
    {
        // The response object is serialized back into a JSON string because BattleParser takes a
        // string. The game state is set to IN_BATTLE before the Battle scene loads.
        System.Action<object> onSuccess = (obj) =>
        {
            string jsonString = MiniJSON.Json.Serialize(obj);
            BattleParser battleParser = new BattleParser();
            battleParser.ParseBattleConfig(jsonString, string.Empty);
            GameModel.UpdateGameState(GameState.IN_BATTLE);
            Application.LoadLevel("Battle");
        };

        System.Action<ServiceReturnError, SchizoWeb.Response> onFailure = (error, response) =>
        {            
            Debug.Log("Service Request Failure: " + error + " || " + response.Body);
        };

        JSONServiceRequest serviceRequest = new JSONServiceRequest("http://games-int.example/", "WarriorsRPG/unity/battles/" + battleId + ".json", HttpMethod.Get, false, new object[] { "warriors-rpg" }) { SuccessCallback = onSuccess, FailureCallback = onFailure, ContentType = "text/plain" };
        // The scene must contain an object named BackendRequestManager. This call passes true as
        // the second argument, while the warriors load passes false.
        GameObject.Find("BackendRequestManager").GetComponent<BackendRequestManager>().FireGetRequest(serviceRequest, true);
    }

    [CommandHandler]
    static void LoadS3Warriors(string config)
    {
        System.Action<object> onSuccess = (obj) =>
        {
            string jsonString = MiniJSON.Json.Serialize(obj);

            // Existing warriors are removed before parsing, so the loaded config replaces them
            // instead of adding to them.
            GameModel.RemoveAllWarriors();
            WarriorConfigParser warriorParser = new WarriorConfigParser();
            warriorParser.ParseWarriorConfig(jsonString);
            Debug.Log(config + " warriors config loaded successfully.");
        };

        System.Action<ServiceReturnError, SchizoWeb.Response> onFailure = (error, response) =>
        {
            Debug.Log("Service Request Failure: " + error + " || " + response.Body);
        };

        JSONServiceRequest serviceRequest = new JSONServiceRequest("http://games-int.example/", "WarriorsRPG/unity/warriors/" + config + ".json", HttpMethod.Get, false, new object[] { "warriors-rpg" }) { SuccessCallback = onSuccess, FailureCallback = onFailure, ContentType = "text/plain" };
        GameObject.Find("BackendRequestManager").GetComponent<BackendRequestManager>().FireGetRequest(serviceRequest, false);
    }

    [CommandHandler]
    static void UnlockAllMapNodes()
    {
        // This only works in the MetaMap scene. It unlocks nodes on every active MapArea component
        // on or under the object named Area1.
        if (Application.loadedLevelName == "MetaMap")
        {
            var mapArea = GameObject.Find("Area1").GetComponentsInChildren<MapArea>();
            foreach (var area in mapArea)
            {
                area.UnlockAllNodes();
            }

            DebugConsole.IsVisible = false;
        }
        else
        {
            Debug.LogWarning("This cheat can only be performed on the map!");
        }
    }

    [CommandHandler]
    static void TestWaveTrigger(TriggerType type, string battleId, int wave)
    {
        // Builds a wave trigger from the arguments and passes it to TriggerSystem with null extra
        // data, so trigger handling fires directly.
        WaveTrigger trigger = new WaveTrigger();
        trigger.battleId = battleId;
        trigger.wave = wave;

        TriggerSystem.CheckTrigger(trigger, type, null);
    }

    [CommandHandler]
    static void TestMapNodeTrigger(TriggerType type, string node)
    {
        MapNodeTrigger trigger = new MapNodeTrigger();
        trigger.node = node;

        TriggerSystem.CheckTrigger(trigger, type, null);
    }

    [CommandHandler]
    static void DeleteSaveData(string userId = "")
    {
        // An empty userId, which is the default, wipes all data. Any other value deletes only that
        // user's save. In both cases the application then quits, and Application.Quit does nothing
        // in the editor.
        if (userId != string.Empty)
        {
            PersistanceSystem.DeleteUserSave(userId);
        }
        else
        {
            PersistanceSystem.DeleteAllData();
        }

        Application.Quit();
    }

    [CommandHandler]
    static void LoadSaveFromJSON(string saveJSON)
    {
        // Loads the save state from a raw JSON string given in the console.
        PersistanceSystem.DeserializeAndLoadData(saveJSON);
    }

    [CommandHandler]
    static void SetNodeCompleted(string nodeId)
    {
        GameModel.SetNodeCompleted(nodeId);
        // Requires an object named MetaMap in the scene. SetupNodes runs after the node is marked
        // completed, so the map reflects the new state.
        GameObject.Find("MetaMap").GetComponent<MetaMap>().SetupNodes();
    }

    [CommandHandler]
    static void TransitionSnapshot(MusicPreset snapshot)
    {
        SystemModel.AudioManager.TransitionSnapshot(snapshot);
    }

    [CommandHandler]
    static void OpenUIWindow(WindowType window)
    {
        SystemModel.WindowManager.OpenWindow(window);
    }

    [CommandHandler]
    static void IncrementCurrency(int value)
    {
        // Passes the "cheat" tag along with the amount.
        GameModel.CurrencyModel.IncrementGold(value, "cheat");
    }

    [CommandHandler]
    static void DecrementCurrency(int value)
    {
        GameModel.CurrencyModel.DecrementGold(value, "cheat");
    }

    [CommandHandler]
    static void DisplayAndroidInfo()
    {
        Debug.Log(string.Format("Device Size: {0}x{1}", DisplayMetricsAndroid.WidthPixels, DisplayMetricsAndroid.HeightPixels));
        Debug.Log(string.Format("Device Density: {0}", DisplayMetricsAndroid.Density));
        Debug.Log(string.Format("Device Density DPI: {0}", DisplayMetricsAndroid.DensityDPI));
        Debug.Log(string.Format("Device Scaled Density: {0}", DisplayMetricsAndroid.ScaledDensity));
        Debug.Log(string.Format("Device XDPI: {0} || YDPI: {1}", DisplayMetricsAndroid.XDPI, DisplayMetricsAndroid.YDPI));
    }

    [CommandHandler]
    static void SkipIntro()
    {
        // Ends the running conversation first, then skips the battle. An object named
        // ConversationEngine must exist in the scene.
        SkipConversation();
        SkipBattle();
    }

    [CommandHandler]
    static void SkipConversation()
    {
        GameObject.Find("ConversationEngine").GetComponent<ConversationEngine>().EndConversation();
    }

    [CommandHandler]
    static void SkipBattle()
    {
        // Marks the current battle's node as completed, then loads the map through the loading
        // screen, so the node counts as done.
        GameModel.SetNodeCompleted(BattleModel.NodeId);
        SystemModel.LoadingScreen.Load(new MapLoadingProfile("skip"), true);
    }

    [CommandHandler]
    static void SkipWave()
    {
        BattleEngine.EndWave();
    }

    [CommandHandler]
    static void SetParty(string warrior1, string warrior2 = "", string warrior3 = "")
    {
        // The second and third slots default to empty strings.
        GameModel.PartyModel.SetParty(warrior1, warrior2, warrior3);
    }

    [CommandHandler]
    static void AddBuff(CheatBuff buff)
    {
        //CheatBuff type adds or subtracts 'Buff' from the enum, to get it to the correct case.
        string enumString = buff.ToString() + "Buff";
        // For example, the CheatBuff value Poison gives enumString "PoisonBuff". The buff is
        // generated at the world origin with an empty callback, and a BattleUIView must sit under
        // the object named Canvas.
        GameObject.Find("Canvas").GetComponentInChildren<BattleUIView>().GenerateBuff(Vector3.zero, delegate {}, enumString);
    }

    [CommandHandler]
    static void UpdateWarrior(string name, int level, int experience)
    {
        // Every active party member whose name matches exactly receives the new level and
        // experience. If no name matches, nothing changes.
        var members = GameModel.PartyModel.ActivePartyMembers;
    
        foreach(PartyMember member in members)
        {
            if(member.name != name)
            {
                continue; 
            }
            member.currentLevel = level;
            member.experience = experience;
        }

    }

    [CommandHandler]
    static void LogGridState(MatrixType matrixType)
    {
        // The matrix is looked up by the enum's name and indexed row first, [y][x]. Each row is
        // logged as one line: 1 for a player tile, 2 for an enemy tile, and 0 for an empty or
        // other tile. For example, player, empty, enemy logs "[1, 0, 2, ]".
        ITileView[][] gridMatrix = BattleModel.GridController.GridMatrices[matrixType.ToString()];

        for(int y = 0; y < BattleModel.Rows; y++)
        {
            string logString = "[";
            for (int x = 0; x < BattleModel.Columns; x++)
            {
                ITileView tile = gridMatrix[y][x];

                if(tile == null)
                {
                    logString += "0, ";
                    continue;
                }

                switch (tile.TileType)
                {
                    case TileTypeEnum.Player:
                        logString += "1, ";
                        break;
                    case TileTypeEnum.Enemy:
                        logString += "2, ";
                        break;
                    default:
                        logString += "0, ";
                        break;
                }
            }

            logString += "]";

            Debug.Log(logString);
        }
    }

    [CommandHandler]
    static void ShakeCamera(float duration = 1f, float strength = 1f, int vibrato = 3, float randomness = 90f)
    {
        // The defaults give a one-second shake with strength 1, vibrato 3 and randomness 90.
        CameraUtils.ShakeCamera(new CameraShakeSettings{duration = duration, strength = strength, vibrato = vibrato, randomness = randomness});
    }

    [CommandHandler]
    static void UnlockAllBuffs()
    {
        string[] BUFFS = new string[]{"HealthBuff", "AtkBuff", "PoisonBuff", "FreezeBuff", "BombBuff", "DefBuff", "InvincibleBuff", "MoveBuff"};

        foreach(var buffName in BUFFS)
        {
            // Names are lower-cased before they are stored, so "HealthBuff" is unlocked as
            // "healthbuff".
            GameModel.SetBuffUnlocked(buffName.ToLower());
        }
    }

    [CommandHandler]
    static void TestNotification(int delayInSeconds, string message)
    {
        // Schedules a local notification with the given message after delayInSeconds.
        NotificationManager.ScheduleLocalNotification(new NotificationDetails(5, delayInSeconds, message));
    }
}

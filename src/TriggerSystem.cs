using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a wave-start or wave-end check passes: the battle and the one-based wave.
/// </summary>
public class WaveTrigger
{
    public string battleId;
    public int wave;
}

/// <summary>
/// What a map-node check passes: the node.
/// </summary>
public class MapNodeTrigger
{
    public string node;
}

/// <summary>
/// One trigger of the EventTriggers data: when it matches and the actions it runs.
/// </summary>
public class TriggerData
{
    public TriggerType type;
    public string battleId;
    public int wave;
    public string node;
    public List<TriggerAction> actions = new List<TriggerAction>();
}

/// <summary>
/// One action of a trigger: "conversation" or "tutorial" with an id, or "rateApp".
/// </summary>
public class TriggerAction
{
    public string type;
    public string id;
}

/// <summary>
/// Matches a check against the loaded triggers and runs the matching triggers' actions in order,
/// then the completion callback, which may be null.
/// </summary>
public static class TriggerSystem
{
    public static List<TriggerData> Triggers = new List<TriggerData>();

    public static void CheckTrigger(object trigger, TriggerType type, Action onComplete)
    {
        var actions = new List<TriggerAction>();
        foreach (var data in Triggers)
        {
            if (Matches(data, trigger, type))
            {
                actions.AddRange(data.actions);
            }
        }
        RunActions(actions, onComplete ?? delegate { });
    }

    private static bool Matches(TriggerData data, object trigger, TriggerType type)
    {
        if (data.type != type)
        {
            return false;
        }
        var waveTrigger = trigger as WaveTrigger;
        if (waveTrigger != null)
        {
            return data.battleId == waveTrigger.battleId && data.wave == waveTrigger.wave;
        }
        var mapNodeTrigger = trigger as MapNodeTrigger;
        if (mapNodeTrigger != null)
        {
            return data.node == mapNodeTrigger.node;
        }
        // A plain check matches on its type, and on the last completed node where the data names one.
        return string.IsNullOrEmpty(data.node) || data.node == GameModel.LastCompletedMapNode;
    }

    private static void RunActions(List<TriggerAction> actions, Action onComplete)
    {
        if (actions.Count == 0)
        {
            onComplete();
            return;
        }
        var action = actions[0];
        Action next = delegate { RunActions(actions.GetRange(1, actions.Count - 1), onComplete); };
        switch (action.type)
        {
            case "conversation":
                SystemModel.EventManager.TriggerEvent(new StartConversationEvent(action.id, next));
                break;
            case "tutorial":
                SystemModel.EventManager.TriggerEvent(new ShowTutorialEvent(action.id));
                next();
                break;
            case "rateApp":
                if (PersistanceSystem.GetValueFor("App_Rated") == "true")
                {
                    next();
                    break;
                }
                SystemModel.WindowManager.OpenWindow(WindowType.RATE_APP);
                ((RateAppWindow)SystemModel.WindowManager.GetCurrentWindow()).Setup(next);
                break;
            default:
                Debug.LogWarning("Unknown trigger action: " + action.type);
                next();
                break;
        }
    }
}

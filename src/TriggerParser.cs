/*
 * Empties TriggerSystem.Triggers, then adds one TriggerData for each entry of the triggers array,
 * keeping its actions in file order.
 */
using SimpleJSON;

/// <summary>
/// Reads the EventTriggers data into TriggerSystem.
/// </summary>
public static class TriggerParser
{
    public static void LoadTriggerData(string triggerText)
    {
        // Clearing first makes a reload replace the triggers instead of adding duplicates.
        TriggerSystem.Triggers.Clear();
        foreach (JSONClass trigger in JSON.Parse(triggerText)["triggers"].AsArray)
        {
            // Enum.Parse throws on a type name that TriggerType lacks; triggers read before that
            // point stay added.
            var data = new TriggerData
            {
                type = (TriggerType)System.Enum.Parse(typeof(TriggerType), trigger["type"].Value),
                battleId = trigger["battleId"].Value,
                wave = trigger["wave"].AsInt,
                node = trigger["node"].Value
            };
            foreach (JSONClass action in trigger["actions"].AsArray)
            {
                data.actions.Add(new TriggerAction { type = action["type"].Value, id = action["id"].Value });
            }
            TriggerSystem.Triggers.Add(data);
        }
    }
}

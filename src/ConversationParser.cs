/*
 * Parses conversation JSON and replaces every conversation in GameModel: each entry's id,
 * background and speaker and text-key lines become a ConversationModel. The old data is removed
 * first, so a reload does not add duplicates.
 */
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Reads the Conversations data into GameModel.
/// </summary>
public class ConversationParser
{
    public void LoadConversationData(string conversationText)
    {
        GameModel.RemoveConversationData();
        foreach (JSONClass conversation in JSON.Parse(conversationText)["conversations"].AsArray)
        {
            var lines = new List<ConversationLine>();
            foreach (JSONClass line in conversation["lines"].AsArray)
            {
                lines.Add(new ConversationLine { speaker = line["speaker"].Value, textKey = line["text"].Value });
            }
            GameModel.AddConversationModel(new ConversationModel(conversation["id"].Value, conversation["background"].Value, lines));
        }
    }
}

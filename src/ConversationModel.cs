using System.Collections.Generic;

/// <summary>
/// A conversation: its background and its lines in order.
/// </summary>
public class ConversationModel
{
    public ConversationModel(string id, string backgroundScene, List<ConversationLine> lines)
    {
        this.id = id;
        BackgroundScene = backgroundScene;
        Lines = lines;
    }

    public readonly string id;
    public string BackgroundScene { get; private set; }
    public List<ConversationLine> Lines { get; private set; }
}

/// <summary>
/// One line: who speaks and the localization key of what is said.
/// </summary>
public class ConversationLine
{
    public string speaker;
    public string textKey;
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Conversation backgrounds already loaded, by scene name.
/// </summary>
public static class ConversationResources
{
    public static Dictionary<string, Sprite> BackgroundSprites = new Dictionary<string, Sprite>();
}

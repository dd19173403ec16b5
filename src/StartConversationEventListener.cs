/*
 * Looks up the scene object named ConversationEngine on every event and passes it the event's
 * conversation id and completion callback. The listener always reports the event as handled.
 */
using UnityEngine;

/// <summary>
/// Hands a StartConversationEvent to the ConversationEngine.
/// </summary>
public class StartConversationEventListener : IEventListener
{
    public bool HandleEvent(IEvent evt)
    {
        StartConversationEvent startConversationEvent = (StartConversationEvent)evt;
        GameObject.Find("ConversationEngine").GetComponent<ConversationEngine>().LoadConversation(startConversationEvent.ConversationId, startConversationEvent.OnComplete);
        return true;
    }
}

/// <summary>
/// Something raised through the EventManager; listeners are registered under GetName().
/// </summary>
public interface IEvent
{
    string GetName();
    object GetData();
}

/// <summary>
/// Handles the events it is registered for; returns whether it handled it.
/// </summary>
public interface IEventListener
{
    bool HandleEvent(IEvent evt);
}

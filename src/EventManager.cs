using System.Collections.Generic;

/// <summary>
/// Hands each event to the listeners registered under its name, in the order they were added.
/// </summary>
public class EventManager
{
    private readonly Dictionary<string, List<IEventListener>> _listeners = new Dictionary<string, List<IEventListener>>();

    public void AddListener(string eventName, IEventListener listener)
    {
        if (!_listeners.ContainsKey(eventName))
        {
            _listeners.Add(eventName, new List<IEventListener>());
        }
        _listeners[eventName].Add(listener);
    }

    public void RemoveListener(string eventName, IEventListener listener)
    {
        if (_listeners.ContainsKey(eventName))
        {
            _listeners[eventName].Remove(listener);
        }
    }

    /// <summary>
    /// Returns whether any listener handled the event; an event nobody listens for is dropped.
    /// </summary>
    public bool TriggerEvent(IEvent evt)
    {
        bool handled = false;
        if (_listeners.ContainsKey(evt.GetName()))
        {
            // A copy, so a listener may add or remove listeners while the event is handled.
            foreach (var listener in new List<IEventListener>(_listeners[evt.GetName()]))
            {
                handled |= listener.HandleEvent(evt);
            }
        }
        return handled;
    }
}

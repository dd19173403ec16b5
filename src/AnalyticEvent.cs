/*
 * Carries an analytics event type and a string parameter map through the event system; GetName
 * gives the runtime type name and GetData returns a new empty object.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticEvent : IEvent
{
    public AnalyticEvent(AnalyticEnum analyticType, Dictionary<string,string> eventParams)
    {
        EventType = analyticType;
        EventParams = eventParams;
    }

    public AnalyticEnum EventType { get; private set; }
    public Dictionary<string,string> EventParams { get; private set; }


    public string GetName()
    {
        return GetType().ToString();
    }

    public object GetData()
    {
        return new object();
    }
}

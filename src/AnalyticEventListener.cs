/// <summary>
/// Sends each AnalyticEvent to the analytics service.
/// </summary>
public class AnalyticEventListener : IEventListener
{
    public bool HandleEvent(IEvent evt)
    {
        AnalyticEvent analyticEvent = (AnalyticEvent)evt;
        AnalyticsService.LogEvent(analyticEvent.EventType.ToString(), analyticEvent.EventParams);
        return true;
    }
}

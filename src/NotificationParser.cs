using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Reads the Notifications data: an id, a delay in seconds and a localized message each.
/// </summary>
public static class NotificationParser
{
    public static List<NotificationDetails> Parse(string notificationText)
    {
        var notifications = new List<NotificationDetails>();
        foreach (JSONClass notification in JSON.Parse(notificationText)["notifications"].AsArray)
        {
            notifications.Add(new NotificationDetails(notification["id"].AsInt, notification["delay"].AsInt, LocalizationManager.GetText(notification["message"].Value)));
        }
        return notifications;
    }
}

// Plain stand-ins for the device and service plug-ins: identity sign-in (no sign-in service here,
// so it answers "not signed in"), local notifications (kept in a list and logged), the Play-store
// expansion download (the main expansion file under the app's data folder; a fetch writes it),
// Android display metrics (read from the screen) and the analytics service (events are logged).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class IdentityService : MonoBehaviour
{
    public void ConnectToIdentity(Action<bool> onComplete)
    {
        Engine.Later(() => onComplete(false));
    }
}

public class NotificationDetails
{
    public NotificationDetails(int id, int delayInSeconds, string message)
    {
        Id = id;
        DelayInSeconds = delayInSeconds;
        Message = message;
    }

    public int Id { get; private set; }
    public int DelayInSeconds { get; private set; }
    public string Message { get; private set; }
}

public static class NotificationManager
{
    public static readonly List<NotificationDetails> Scheduled = new List<NotificationDetails>();

    public static void Initialize() { }

    public static void CancelUnseenNotifications(List<NotificationDetails> notifications)
    {
        Scheduled.RemoveAll(s => notifications.Any(n => n.Id == s.Id));
    }

    public static void ScheduleLocalNotification(NotificationDetails notification)
    {
        Scheduled.Add(notification);
        Debug.Log(string.Format("Notification {0} scheduled in {1}s: {2}", notification.Id, notification.DelayInSeconds, notification.Message));
    }
}

public static class GooglePlayDownloader
{
    public static bool RunningOnAndroid() { return Application.platform == RuntimePlatform.Android; }

    public static string GetExpansionFilePath() { return Path.Combine(Application.persistentDataPath, "obb"); }

    public static string GetMainOBBPath(string expansionFilePath)
    {
        string main = Path.Combine(expansionFilePath, "main.obb");
        return File.Exists(main) ? main : null;
    }

    public static void FetchOBB()
    {
        string folder = GetExpansionFilePath();
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, "main.obb"), new byte[0]);
    }
}

public static class DisplayMetricsAndroid
{
    public static int WidthPixels { get; private set; }
    public static int HeightPixels { get; private set; }
    public static float Density { get; private set; }
    public static int DensityDPI { get; private set; }
    public static float ScaledDensity { get; private set; }
    public static float XDPI { get; private set; }
    public static float YDPI { get; private set; }

    public static void Initialise()
    {
        WidthPixels = Screen.width;
        HeightPixels = Screen.height;
        DensityDPI = 320;
        Density = ScaledDensity = DensityDPI / 160f;
        XDPI = YDPI = DensityDPI;
    }
}

public static class AnalyticsService
{
    public static void LogEvent(string eventName, Dictionary<string, string> parameters)
    {
        Debug.Log("Analytics " + eventName + (parameters == null ? "" : " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value))));
    }
}

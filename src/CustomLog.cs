using UnityEngine;

/// <summary>
/// Debug lines tagged with the part of the game they come from.
/// </summary>
public static class CustomLog
{
    public static void Log(CustomLogType type, string message)
    {
        Debug.Log(string.Format("[{0}] {1}", type, message));
    }
}

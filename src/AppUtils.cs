using System;
using UnityEngine;

public static class AppUtils
{
    /// <summary>
    /// Milliseconds since the Unix epoch, as text; used as load and fight instance ids.
    /// </summary>
    public static string GenerateTimestamp()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
    }

    /// <summary>
    /// Anchors a UI element at the viewport point of a world position, so it follows that object.
    /// </summary>
    public static void AlignUIWithObject(Vector3 worldPosition, RectTransform rectTransform)
    {
        Vector2 viewport = Camera.main.WorldToViewportPoint(worldPosition);
        rectTransform.anchorMin = viewport;
        rectTransform.anchorMax = viewport;
    }
}

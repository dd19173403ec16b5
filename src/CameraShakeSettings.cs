using UnityEngine;

/// <summary>
/// Contains all the available settings to control the camera shake. Whenever we shake the camera we can use this data to help us.
/// </summary>
[System.Serializable]
public class CameraShakeSettings
{
    /// <summary>
    /// The ranges bound inspector values for duration, strength, vibrato and randomness.
    /// </summary>
    [Range(0f, 10f)] public float duration = 0.5f;
    [Range(0f, 100f)] public float strength = 3;
    [Range(0, 30)] public int vibrato = 10;
    [Range(0, 180)] public float randomness = 90;
}

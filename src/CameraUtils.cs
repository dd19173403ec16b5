/*
 * Shakes the main camera's position with DOTween, using the settings' duration, strength, vibrato
 * and randomness.
 */
using DG.Tweening;
using UnityEngine;

public static class CameraUtils
{
    public static void ShakeCamera(CameraShakeSettings settings)
    {
        Camera.main.DOShakePosition(settings.duration, settings.strength, settings.vibrato, settings.randomness);
    }
}

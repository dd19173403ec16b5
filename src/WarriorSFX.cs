/*
 * Plays a warrior's sound by searching its child SpineSoundEffect components on each call for the
 * first match with sounds.
 */
using UnityEngine;

public class WarriorSFX : MonoBehaviour
{
    public void TriggerSoundEffect(SpineSoundEffectEnum soundEffectEnum)
    {
        SpineSoundEffect[] warriorSFX = gameObject.GetComponentsInChildren<SpineSoundEffect>();

        foreach (SpineSoundEffect sfx in warriorSFX)
        {
            if (sfx.SoundEffectEnum != soundEffectEnum || sfx.Sounds.Length <= 0) continue;

            SystemModel.AudioManager.PlaySoundEffect(sfx);
            return;
        }

        // Reached only when no child matches; it warns rather than throws.
        Debug.LogWarning("No sound effect could be found for warrior sfx : " + soundEffectEnum);
    }
}

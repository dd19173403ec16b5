/*
 * Routes audio events to SystemModel.AudioManager: one listener plays a generic sound effect, the
 * other transitions to a music preset snapshot. Each throws when handed an event of another type
 * and otherwise returns true to report it handled.
 */
using UnityEngine;

public class SoundEffects
{
}

public class PlaySoundEffectListener : IEventListener
{
    public bool HandleEvent(IEvent evt)
    {
        PlaySoundEffectEvent playSoundEvent = evt as PlaySoundEffectEvent;
        if (playSoundEvent == null)
        {
            throw new System.NullReferenceException(string.Format("Sound Effect was null"));
        }

        SystemModel.AudioManager.PlaySoundEffect (playSoundEvent.GenericSoundEffect);
        return true;
    }
}

public class SwitchPresetEventListener : IEventListener
{
    public bool HandleEvent(IEvent evt)
    {
        SwitchPresetEvent switchPresetEvent = evt as SwitchPresetEvent;
        if (switchPresetEvent == null)
        {
            throw new System.NullReferenceException(string.Format("Preset was null"));
        }

        SystemModel.AudioManager.TransitionSnapshot (switchPresetEvent.MusicPreset);
        return true;
    }
}

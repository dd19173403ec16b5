/*
 * Event naming the generic sound effect to play; its name is its runtime type name and GetData
 * returns a fresh empty object.
 */
using UnityEngine;

public class PlaySoundEffectEvent : IEvent
{
    public PlaySoundEffectEvent(GenericSoundEffect genericSoundEffect)
    {
        this.GenericSoundEffect = genericSoundEffect;
    }

    public GenericSoundEffect GenericSoundEffect { get; private set; }

    public string GetName()
    {
        return GetType().ToString();
    }

    public object GetData()
    {
        return new object();
    }
}

/*
 * Event naming the music preset to switch to; its name is its runtime type name, and its data an
 * empty object.
 */
using UnityEngine;

public class SwitchPresetEvent : IEvent
{
    public SwitchPresetEvent(MusicPreset musicPreset)
    {
        this.MusicPreset = musicPreset;
    }

    public MusicPreset MusicPreset { get; private set; }

    public string GetName()
    {
        return GetType().ToString();
    }

    public object GetData()
    {
        return new object();
    }
}

using UnityEngine;

/// <summary>
/// The music snapshot that is playing, named by its preset.
/// </summary>
public class AudioSnapshots
{
    public AudioSnapshots(MusicPreset name)
    {
        Name = name;
    }

    public MusicPreset Name { get; private set; }
}

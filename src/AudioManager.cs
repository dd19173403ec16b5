using UnityEngine;

/// <summary>
/// Plays sound effects and moves the music between snapshots. A persistent object of the boot scene.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public AudioSnapshots CurrentSnapshot { get; private set; }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        CurrentSnapshot = new AudioSnapshots(MusicPreset.MAP);
    }

    public void PlaySoundEffect(GenericSoundEffect soundEffect)
    {
        if (soundEffect == null || soundEffect.Sounds.Length == 0)
        {
            return;
        }
        AudioClip clip = soundEffect.Sounds[Random.Range(0, soundEffect.Sounds.Length)];
        Debug.Log("Sound: " + clip.name);
    }

    public void TransitionSnapshot(MusicPreset preset)
    {
        CurrentSnapshot = new AudioSnapshots(preset);
        Debug.Log("Music: " + preset);
    }
}

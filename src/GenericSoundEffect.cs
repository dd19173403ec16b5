using UnityEngine;

/// <summary>
/// A sound effect: the clips it may play, one picked at random each time.
/// </summary>
public class GenericSoundEffect : MonoBehaviour
{
    public AudioClip[] Sounds = new AudioClip[0];
}

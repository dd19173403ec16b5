using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle's Spine sound effects, found by the names the animations' events give.
/// </summary>
public class BattleSFX : MonoBehaviour
{
    public GenericSoundEffect GetSpineSfxFromName(string sfxName)
    {
        foreach (SpineSoundEffect sfx in GetComponentsInChildren<SpineSoundEffect>())
        {
            if (sfx.SoundEffectEnum.ToString() == sfxName.ToUpper())
            {
                return sfx;
            }
        }
        throw new KeyNotFoundException("Could not find the Battle SFX : " + sfxName);
    }
}

/*
 * Keeps the UI sound effects found under this object, which survives scene loads, in a static map
 * keyed by each effect's enum name. Awake fills the map, after which any code can fetch an effect
 * by name without a reference.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserInterfaceSFX : MonoBehaviour
{
    private static readonly Dictionary<string, UserInterfaceSoundEffect> _userIntefaceSfxDictionary = new Dictionary<string, UserInterfaceSoundEffect>();

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Initialise();
    }

    private void Initialise()
    {
        UserInterfaceSoundEffect[] uiSfxList = GetComponentsInChildren<UserInterfaceSoundEffect>();

        foreach (UserInterfaceSoundEffect sfx in uiSfxList)
        {
            // A later instance's Awake, as when the scene loads again, replaces the entries of
            // this shared static map.
            _userIntefaceSfxDictionary[sfx.SoundEffectEnum.ToString()] = sfx;
        }
    }

    public static UserInterfaceSoundEffect GetUserInterfaceSoundEffect(string sfxName)
    {
        // The name is upper-cased before lookup, so "click" finds an entry stored as "CLICK"; a
        // missing name throws.
        if (!_userIntefaceSfxDictionary.ContainsKey(sfxName.ToUpper()))
        {
            throw new KeyNotFoundException("Could not find the Battle SFX : " + sfxName);
        }

        return _userIntefaceSfxDictionary[sfxName.ToUpper()];
    }
}

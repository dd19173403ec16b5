/*
 * Base for UI buttons: Awake finds the Button on the same object and hooks its click, so
 * subclasses that override must call base to keep both.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseButton : MonoBehaviour
{
    public UserInterfaceSoundEffectEnum SoundEffectEnum;
    
    protected Button buttonComponent;

    protected virtual void Awake()
    {
        buttonComponent = GetComponent<Button>();
        buttonComponent.onClick.AddListener(HandleButtonClicked);
    }

    protected virtual void HandleButtonClicked()
    {
        // The enum member's name, as a string, is the key for looking up the clip.
        SystemModel.AudioManager.PlaySoundEffect(UserInterfaceSFX.GetUserInterfaceSoundEffect(SoundEffectEnum.ToString()));
    }
}

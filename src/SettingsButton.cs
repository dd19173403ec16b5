/*
 * Plays the base click sound, then asks the window manager to open the settings window.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsButton : BaseButton
{
    private Button _buttonComponent;
    
    protected override void HandleButtonClicked()
    {
        base.HandleButtonClicked();
        // Open settings window
        SystemModel.WindowManager.OpenWindow(WindowType.SETTINGS);
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings window: its title and a close button.
/// </summary>
public class SettingsWindow : UIWindow
{
    [SerializeField] private Button closeButton;

    protected override void Awake()
    {
        base.Awake();
        WindowName = WindowType.SETTINGS.ToString();
        closeButton.onClick.AddListener(delegate { WindowManager.CloseCurrentWindow(null); });
    }
}

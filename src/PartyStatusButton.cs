using UnityEngine;
using UnityEngine.UI;

public class PartyStatusButton : BaseButton
{
    private Button _buttonComponent;
    
    protected override void HandleButtonClicked()
    {
        base.HandleButtonClicked();
        // Open Party Status Window
        SystemModel.WindowManager.OpenWindow(WindowType.PARTY_STATUS);
    }

    protected override void Awake()
    {
        base.Awake();
        _buttonComponent = GetComponent<Button>();
    }

    /// <summary>
    /// Only the image is hidden; the GameObject stays active so Update keeps running and shows the
    /// button again.
    /// </summary>
    private void Update()
    {
        // Show the button only in the meta map state
        _buttonComponent.image.enabled = GameModel.CurrenGameState == GameState.META_MAP;
    }
}

/*
 * Shows a prompt asking the player to rate the app. The yes button saves an "App_Rated" flag,
 * closes the window, then opens the store page for Android or iPhone. The no button only closes
 * the window. Both paths close through one routine that unhooks the buttons, closes the current
 * window and then runs the callback passed to Setup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RateAppWindow : UIWindow
{
    private const string AndroidLink = "market://details?id=com.example.warriorsrpg";
    private const string IPhoneLink = "itms-apps://itunes.apple.com/app/WarriorsQuest/idYOUR_APP_STORE_ID";

    [SerializeField] private Button okButton;
    [SerializeField] private Button noButton;

    private Action _onClosedCallback;

    protected override void Awake()
    {
        base.Awake();

        WindowName = WindowType.RATE_APP.ToString();

        okButton.onClick.AddListener(OpenAppStoreReviewPage);
        noButton.onClick.AddListener(CloseWindow);
    }

    public void Setup(Action onClosedCallback)
    {
        _onClosedCallback = onClosedCallback;
    }

    private void OpenAppStoreReviewPage()
    {
        PersistanceSystem.PersistData("App_Rated", "true");

        CloseWindow();

        // On any other platform no page opens, but the flag is still saved and the window still
        // closes.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                {
                    Application.OpenURL(AndroidLink);
                    break;
                }
            case RuntimePlatform.IPhonePlayer:
                {
                    Application.OpenURL(IPhoneLink);
                    break;
                }
        }
    }

    private void CloseWindow()
    {
        okButton.onClick.RemoveListener(OpenAppStoreReviewPage);
        noButton.onClick.RemoveListener(CloseWindow);

        WindowManager.CloseCurrentWindow(null);

        // The callback is null if Setup was never called; when set, it runs only after the window
        // has closed.
        if (_onClosedCallback != null)
        {
            _onClosedCallback();
        }
    }
}

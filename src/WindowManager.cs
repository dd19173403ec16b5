/*
 * Keeps one UI window open at a time on the scene's Canvas, and survives scene loads. Window
 * prefabs are configured as WindowType pairs in Windows and indexed on Awake. OpenWindow first
 * closes the current window. Once its Hide finishes, OpenWindow instantiates the requested prefab
 * under the canvas and shows it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class WindowManager : MonoBehaviour
{
    private Canvas _canvas;
    private UIWindow _currentWindow;

    public WindowsStruct[] Windows;
    private Dictionary<WindowType, UIWindow> _windows = new Dictionary<WindowType, UIWindow>();
    public float CanvasWidth { get; private set; }
    
    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Initialise();
    }

    private void Initialise()
    {
        // The canvas is looked up once by the name "Canvas". Because this object persists, it
        // keeps that reference after later scene loads.
        _canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        CanvasWidth = _canvas.GetComponent<RectTransform>().sizeDelta.x;
        foreach (var windowStruct in Windows)
        {
            // Dictionary.Add throws if two entries share a WindowType.
            _windows.Add(windowStruct.WindowType, windowStruct.Window);
        }
    }

    public void OpenWindow(WindowType value)
    {
        if (!_windows.ContainsKey(value))
        {
            // An unknown type throws before anything is closed, so the open window stays.
            throw new NullReferenceException(string.Format("Window of type {0} does not exist.", value));
        }

        var windowGO = _windows[value];

        // The new window is created only in the close callback, after the old one has finished
        // hiding.
        CloseCurrentWindow(() =>
        {
            UIWindow newWindow = Instantiate(windowGO);
            newWindow.transform.SetParent(_canvas.transform, false);
            _currentWindow = newWindow;
            
            _currentWindow.Show();
        });
    }

    public void CloseCurrentWindow(Action onCloseCompleteCallback = null)
    {
        if (_currentWindow == null)
        {
            // With no window open, the callback runs at once.
            if (onCloseCompleteCallback != null)
                onCloseCompleteCallback();
            return;
        }
        
        _currentWindow.Hide();
        
        // When the hidden event fires, this handler destroys the window, clears the field and then
        // runs the callback. In OpenWindow, that callback creates the next window.
        _currentWindow.OnHidden += () =>
        {
            Destroy(_currentWindow.gameObject);
            _currentWindow = null;
            if (onCloseCompleteCallback != null)
                onCloseCompleteCallback();
        };
    }
    
    /// <summary>
    /// While a hide is in progress, this still returns the closing window. It returns null only
    /// once the hide has completed.
    /// </summary>
    public UIWindow GetCurrentWindow()
    {
        return _currentWindow;
    }
}

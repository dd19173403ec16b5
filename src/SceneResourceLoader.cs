/*
 * Starts an asynchronous scene load and reports completion only from inside GetLoadProgress, so
 * the owner must keep polling after LoadAsset.
 */
using System;
using UnityEngine;

public class SceneResourceLoader : IResourceLoader
{
    private string _sceneName;
    private AsyncOperation _loadOperation;
    private Action _onLoadComplete;

    public SceneResourceLoader(string sceneName)
    {
        _sceneName = sceneName;
    }

    public void LoadAsset(Action onLoadComplete, LoadingScreen loadingScreen)
    {
        _onLoadComplete = onLoadComplete;
        _loadOperation = Application.LoadLevelAsync(_sceneName);
    }

    public float GetLoadProgress()
    {
        if (_loadOperation.isDone && _onLoadComplete != null)
        {
            _onLoadComplete();
            // Cleared so that later polls do not repeat the callback.
            _onLoadComplete = null;
        }

        return _loadOperation.progress;
    }
}

/*
 * Makes sure the main expansion file is present. Off Android, or when the main file path already
 * resolves, completion is signalled at once. Otherwise a fetch starts, and completion is detected
 * when a later GetLoadProgress call finds the main file path. Progress reads 0 until then and 1
 * after.
 */
using System;
using UnityEngine;

public class ObbResourceLoader : IResourceLoader
{
    private float _loadProgress;
    private bool _loadingObb;
    private string _expansionPath;
    private Action _onLoadComplete;

    public ObbResourceLoader()
    {
    }

    public void LoadAsset(Action onLoadComplete, LoadingScreen loadingScreen)
    {
        _onLoadComplete = onLoadComplete;
        if (RequiresObbDownload())
        {
            _loadingObb = true;
            GooglePlayDownloader.FetchOBB();
        }
        else
        {
            HandleLoadComplete();
        }
    }

    public float GetLoadProgress()
    {
        // Completion is found only by polling, so this must be called repeatedly.
        // HandleLoadComplete clears _loadingObb, so the callback runs once.
        if (_loadingObb && GooglePlayDownloader.GetMainOBBPath(_expansionPath) != null)
            HandleLoadComplete();

        return _loadProgress;
    }

    private bool RequiresObbDownload()
    {
        if (GooglePlayDownloader.RunningOnAndroid())
        {
            _expansionPath = GooglePlayDownloader.GetExpansionFilePath();
            Debug.Log(_expansionPath);
            // Without an expansion path no content can be fetched, so start-up stops here with an
            // exception.
            if (_expansionPath == null)
                throw new UnityException("No expansion path found! Unable to download game content!");

            string mainPath = GooglePlayDownloader.GetMainOBBPath(_expansionPath);
            if (mainPath == null)
                return true;
        }

        return false;
    }

    private void HandleLoadComplete()
    {
        _loadingObb = false;
        _loadProgress = 1;
        _onLoadComplete();
    }
}

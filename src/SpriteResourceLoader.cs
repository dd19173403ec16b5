/*
 * Loads one sprite, trying the Resources folder first and falling back to an asset bundle fetched
 * through the loading screen. The completion callback runs synchronously on a Resources hit, and
 * otherwise after the bundle arrives.
 */
using UnityEngine;
using System;

public class SpriteResourceLoader : IResourceLoader 
{
    private string _path;
    private string _spriteName;
    private Action _onLoadComplete;
    private Sprite _sprite;
    
    private WWW _www;

    public SpriteResourceLoader(string path, string spriteName)
    {
        _path = path;
        _spriteName = spriteName;
    }

    public void LoadAsset(Action onLoadComplete, LoadingScreen loadingScreen)
    {
        _onLoadComplete = onLoadComplete;

        string spritePath = string.Format("{0}/{1}", _path, _spriteName);
        // Attempt to load from resources, otherwise get the asset bundle
        Sprite resourceSprite = Resources.Load(spritePath, typeof(Sprite)) as Sprite;
        if (resourceSprite != null)
        {
            OnAssetLoaded(resourceSprite);
        }
        else
        {
            _www = loadingScreen.LoadAssetBundle(spritePath, OnAssetBundleLoaded);
        }
    }

    public float GetLoadProgress()
    {
        // With no download in flight, as after a Resources hit, progress reports complete.
        return _www == null ? 1f : _www.progress;
    }

    public Sprite GetLoadedSprite()
    {
        return _sprite;
    }

    #region Event Handlers

    private void OnAssetLoaded(Sprite sprite)
    {
        _sprite = sprite;
        _onLoadComplete();
    }

    private void OnAssetBundleLoaded(AssetBundle assetBundle)
    {
        // Inside the bundle the path is lowercased under assets/resources, but the sprite name
        // keeps its case.
        Sprite loadedSprite = assetBundle.LoadAsset(string.Format("assets/resources/{0}/{1}", _path.ToLower(), _spriteName), typeof(Sprite)) as Sprite;
        OnAssetLoaded(loadedSprite);
    }

    #endregion
}

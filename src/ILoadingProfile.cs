using System;

/// <summary>
/// A load that the LoadingScreen runs behind its fade.
/// </summary>
public interface ILoadingProfile
{
    void BeginLoad(LoadingScreen loadingScreen, Action onLoadComplete);
    float GetLoadingProgress();
    bool RequiresLoadingScreen();
    void OnLoadingScreenRemoved();
    string GetLoadingTargetId();
}

/// <summary>
/// One step of a loading profile; progress runs from 0 to 1.
/// </summary>
public interface IResourceLoader
{
    void LoadAsset(Action onLoadComplete, LoadingScreen loadingScreen);
    float GetLoadProgress();
}

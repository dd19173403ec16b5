/*
 * Loads the MetaMap scene. Once the scene is in, it fires map analytics, runs the return-to-map
 * trigger check and signals completion to the loading screen. The map's Init runs through
 * OnLoadingScreenRemoved when the screen is removed.
 */
using System;
using SimpleJSON;
using UnityEngine;

public class MapLoadingProfile : ILoadingProfile
{
    private IResourceLoader resourceLoader;
    private string _battleStatus;
    private Action _onLoadComplete;
    private bool _checkingTriggers;

    public MapLoadingProfile(string battleStatus = "")
    {
        _battleStatus = battleStatus;
    }

    public float GetLoadingProgress()
    {
        // Calling this each frame also lets the scene loader notice that its load has finished.
        return resourceLoader.GetLoadProgress();
    }

    public void BeginLoad(LoadingScreen loadingScreen, Action onLoadComplete)
    {
        _onLoadComplete = onLoadComplete;
        resourceLoader = new SceneResourceLoader("MetaMap");
        resourceLoader.LoadAsset(OnSceneLoaded, loadingScreen);
    }

    public bool RequiresLoadingScreen()
    {
        return true;
    }

    public void OnLoadingScreenRemoved()
    {
        if (!_checkingTriggers)
        {
            GameObject.Find("MetaMap").GetComponent<MetaMap>().Init();
        }
    }

    public string GetLoadingTargetId()
    {
        return "meta-map";
    }

    public void FireAnalyticEvents()
    {
        // The default empty status means no wave-completed event is fired.
        if (_battleStatus != string.Empty)
        {
            AppEvents.FireWaveCompletedEvent(BattleModel.CurrentWave, _battleStatus);
        }

        AppEvents.FireAreaVisitedEvent("map");
    }

    private void OnSceneLoaded()
    {
        FireAnalyticEvents();
        // While the flag is set, an OnLoadingScreenRemoved call made from inside CheckTrigger does
        // not run Init.
        _checkingTriggers = true;
        TriggerSystem.CheckTrigger(new object(), TriggerType.ON_RETURN_TO_MAP, OnLoadingScreenRemoved);
        _checkingTriggers = false;
        _onLoadComplete();
    }
}

/*
 * Persistent overlay that runs loading profiles one at a time. Load starts a profile behind a
 * screen fader and queues any profile that arrives mid-load. Update eases a displayed progress
 * value toward the profile's own figure. When a screen is shown, completion needs both the
 * profile's callback and the displayed value reaching 1. Queued profiles then run back to back,
 * and after the last one the fader fades out and that profile's OnLoadingScreenRemoved runs. The
 * class also downloads asset bundles for loaders and fires loading analytics events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    private const string ASSET_BUNDLES_URL = "https://assets.example/WarriorsRPG-Unity/AssetBundles/";
    /// <summary>
    /// Units per second, so a full bar takes at least one second.
    /// </summary>
    private const float PROGRESS_FILL_SPEED = 1;
    /// <summary>
    /// Frames per dot step.
    /// </summary>
    private const int DOT_SPEED = 10;

    [SerializeField]
    private Text loadingText;

    private float _loadProgress;
    private ScreenFader _fader;
    private bool _loading;
    private int _dotCounter;
    private ILoadingProfile _loadingProfile;
    private string _loadingDots = string.Empty;
    private List<ILoadingProfile> _loadingProfileQueue = new List<ILoadingProfile>();
    private WWW _activeWWW;
    private string _currentLocation;
    private string _nextLocation;
    private float _startTime;
    private float _lastEventFiredTime;
    private string _loadId;

    private void Awake()
    {
        // The overlay must outlive the scene loads that the profiles start.
        DontDestroyOnLoad(this);
    }

    public void Load(ILoadingProfile loadingProfile, bool fadeIn = true)
    {
        // Queued profiles skip the fader and analytics set-up; they start from OnLoadComplete.
        if (_loading)
            _loadingProfileQueue.Add(loadingProfile);
        else
        {
            _startTime = _lastEventFiredTime = Time.realtimeSinceStartup;
            _loadId = AppUtils.GenerateTimestamp();
            _nextLocation = loadingProfile.GetLoadingTargetId();
            loadingText.text = LocalizationManager.GetText("loading");
            AppEvents.FireLoadingEvent(AnalyticEnum.LOAD_STARTED, _loadId, _currentLocation, _nextLocation, _startTime);
            
            
            ScreenFader.Create(delegate (ScreenFader fader) {
                _loadProgress = 0;
                _loading = true;
                _loadingProfile = loadingProfile;
                GetComponent<Canvas>().enabled = loadingProfile.RequiresLoadingScreen();
                _fader = fader;
                // Time.deltaTime is scaled by the time scale, so a scale of 0 would stall the bar
                // in Update.
                Time.timeScale = 1;
                _loadingProfile.BeginLoad(this, OnLoadComplete);
            }, !fadeIn);
        }
    }

    public WWW LoadAssetBundle(string assetURL, Action<AssetBundle> onComplete)
    {
        StartCoroutine(LoadBundle(assetURL, onComplete));
        // StartCoroutine runs LoadBundle up to its first yield before returning, so _activeWWW
        // already holds the new request here.
        return _activeWWW;
    }

    private void Update()
    {
        UpdateDots();
        loadingText.text = LocalizationManager.GetText("loading") + _loadingDots;
        
        if (_loading && _loadingProfile != null)
        {
            // The shown value rises by at most speed × deltaTime per frame and never passes the
            // profile's figure; at 60 fps that is about 0.017 a frame. Polling GetLoadingProgress
            // every frame also drives loaders that detect completion only when polled.
            _loadProgress = Mathf.Min(_loadProgress + PROGRESS_FILL_SPEED * Time.deltaTime, _loadingProfile.GetLoadingProgress());
            if (_loadProgress >= 1)
                OnLoadComplete();
            if (Time.realtimeSinceStartup - _lastEventFiredTime > 4.0F)
            {
                _lastEventFiredTime = Time.realtimeSinceStartup;
                AppEvents.FireLoadingEvent(AnalyticEnum.LOAD_PROGRESS, _loadId, _currentLocation, _nextLocation, _startTime);
            }
        }
    }

    private void OnLoadComplete()
    {
        // An early callback from the profile is ignored, and Update calls back in once the shown
        // value reaches 1. Profiles without a screen finish at once.
        if (_loadProgress < 1 && _loadingProfile.RequiresLoadingScreen())
            return;
        else if (_loadingProfileQueue.Count > 0)
        {
            _loadingProfile = _loadingProfileQueue[0];
            _loadProgress = 0;
            _loadingProfileQueue.RemoveAt(0);
            GetComponent<Canvas>().enabled = _loadingProfile.RequiresLoadingScreen();
            _loadingProfile.BeginLoad(this, OnLoadComplete);
        }
        else
        {
            AppEvents.FireLoadingEvent(AnalyticEnum.LOAD_COMPLETED, _loadId, _currentLocation, _nextLocation, _startTime);
            // The target becomes the origin reported by the next load's events.
            _currentLocation = _nextLocation;
            _loading = false;
            GetComponent<Canvas>().enabled = false;
            if (_fader != null)
            {
                _fader.FadeOut(delegate (ScreenFader fadeOutFader) {
                    _loadingProfile.OnLoadingScreenRemoved();
                    Destroy(fadeOutFader.gameObject);
                });
            }
        }
    }

    private IEnumerator LoadBundle(string url, Action<AssetBundle> onComplete)
    {
        // The version argument 1 lets a cached copy of the bundle be reused.
        WWW www = WWW.LoadFromCacheOrDownload(ASSET_BUNDLES_URL + url, 1);
        _activeWWW = www;

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
            throw new UnityException(string.Format("WWW download had an error: {0} when downloading {1}", www.error, www.url));

        onComplete(www.assetBundle);
    }

    private void UpdateDots()
    {
        // With DOT_SPEED at 10, the text cycles through "", ".", "..", "..." over 40 frames.
        if ((++_dotCounter) == DOT_SPEED)
        {
            _dotCounter = 0;
            if (_loadingDots.Length < 3)
                _loadingDots += ".";
            else
                _loadingDots = string.Empty;
        }
    }
}

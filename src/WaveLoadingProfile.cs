/*
 * BeginLoad loads the Battle scene, calls BattleEngine.SetupBattle and then signals completion.
 * Loading progress comes from the scene loader and is 0 until BeginLoad has created it. Once the
 * loading screen is removed, the profile fires the wave-started app event and starts the battle.
 */
using System;
using UnityEngine;

/// <summary>
/// Rebuilds the Battle scene for BattleModel's current wave, keeping the party's state, then starts
/// it: after its ON_WAVE_START triggers, or at once on a revive.
/// </summary>
public class WaveLoadingProfile : ILoadingProfile
{
    private int _wave;
    private bool _revive;
    private IResourceLoader _sceneLoader;

    public WaveLoadingProfile(int wave, bool revive)
    {
        _wave = wave;
        _revive = revive;
    }

    public void BeginLoad(LoadingScreen loadingScreen, Action onLoadComplete)
    {
        _sceneLoader = new SceneResourceLoader("Battle");
        _sceneLoader.LoadAsset(delegate
        {
            GameObject.Find("BattleEngine").GetComponent<BattleEngine>().SetupBattle();
            onLoadComplete();
        }, loadingScreen);
    }

    public float GetLoadingProgress()
    {
        return _sceneLoader == null ? 0f : _sceneLoader.GetLoadProgress();
    }

    public bool RequiresLoadingScreen()
    {
        return true;
    }

    public void OnLoadingScreenRemoved()
    {
        AppEvents.FireWaveStartedEvent(_revive ? "revive" : "next");
        BattleEngine engine = GameObject.Find("BattleEngine").GetComponent<BattleEngine>();
        if (_revive)
        {
            engine.StartBattle();
            return;
        }
        // The +1 turns CurrentWave into the one-based wave number that triggers use, so a
        // CurrentWave of 0 checks wave 1.
        WaveTrigger trigger = new WaveTrigger { battleId = BattleModel.BattleId, wave = BattleModel.CurrentWave + 1 };
        // StartBattle is passed as the completion callback, so it runs after every matching action
        // has finished.
        TriggerSystem.CheckTrigger(trigger, TriggerType.ON_WAVE_START, engine.StartBattle);
    }

    public string GetLoadingTargetId()
    {
        // Uses the wave given to the constructor; battle b1 with wave 2 gives battle-b1-wave-2.
        return string.Format("battle-{0}-wave-{1}", BattleModel.BattleId, _wave);
    }
}

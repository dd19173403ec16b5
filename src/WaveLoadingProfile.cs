using System;

/// <summary>
/// Rebuilds the battle for a wave, keeping the party's state.
/// </summary>
public class WaveLoadingProfile : ILoadingProfile
{
    private int _wave;
    private bool _revive;

    public WaveLoadingProfile(int wave, bool revive)
    {
        _wave = wave;
        _revive = revive;
    }

    public void BeginLoad(LoadingScreen loadingScreen, Action onLoadComplete)
    {
        onLoadComplete();
    }

    public float GetLoadingProgress()
    {
        return 1f;
    }

    public bool RequiresLoadingScreen()
    {
        return true;
    }

    public void OnLoadingScreenRemoved()
    {
    }

    public string GetLoadingTargetId()
    {
        return string.Format("battle-{0}-wave-{1}", BattleModel.BattleId, _wave);
    }
}

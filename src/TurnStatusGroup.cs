using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Used to handle displaying which player's turn it is and the current wave.
/// </summary>
public class TurnStatusGroup : MonoBehaviour
{
    /// <summary>
    /// UI object used to output which player is up next..
    /// </summary>
    public Text turnText;

    /// <summary>
    /// UI object used to output the wave text.
    /// </summary>
    public Text waveText;

    /// <summary>
    /// The animator used to bring the group on and off screen.
    /// </summary>
    public Animator animator;

    private Action _onAnimationComplete;

    /// <summary>
    /// Plays the transition animations and has an optional callback for when the enter transition is complete.
    /// </summary>
    /// <param name="turn">Which turn it currently is.</param>
    /// <param name="onCompleteCallback">The callback for when the move in transition has completed..</param>
    public void AnimateIn(string turn, Action onCompleteCallback)
    {
        // Stored callback is replaced on each call, so only the latest one runs.
        _onAnimationComplete = onCompleteCallback;
        turnText.text = turn;
        // CurrentWave is zero-based, so it is shown one-based; wave index 0 of 3 displays as 1 of
        // 3.
        waveText.text = string.Format(LocalizationManager.GetText("battle_text_wave_start"), (BattleModel.CurrentWave + 1), BattleModel.TotalWaves);
    }

    /// <summary>
    /// Invoked from the "Moved" animation object in the TurnStatusGroup prefab. 
    /// Allows us to invoke a callback and cleanup the turnInfo element afterwards.
    /// </summary>
    public void Animation_OnAnimationComplete()
    {
        // The callback is optional; the object is always destroyed afterwards, so this group shows
        // once per instance.
        if (_onAnimationComplete != null)
            _onAnimationComplete();
        // Destroying after the callback lets the callback still use this group before it is
        // removed.
        Destroy(gameObject);
    }
}

/*
 * Shows the player's gold on screen and animates the gold earned in battle into it. Awake sets the
 * label to the old total, which is current gold minus BattleModel.GoldEarned.
 * InitialiseGoldAnimation shows the "+earned" text and starts the animator. Once
 * AnimatorGoldAnimationComplete is called, Update counts the label up a step each frame. When the
 * label reaches the model's total, it runs the stored callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GoldGroup : MonoBehaviour
{
    [SerializeField] private Image goldImage;
    [SerializeField] private Text goldText;
    [SerializeField] private Text animationText;

    private Animator _goldAnimator;
    private Action _onAnimationCompleteCallback;
    private bool _shouldIncrementGoldText;
    /// <summary>
    /// This is the step added on the next frame, and it doubles after each use, so the steps go 2,
    /// 4, 8 and so on.
    /// </summary>
    private int _goldIncrement = 2;    
    
    public void InitialiseGoldAnimation(Action onAnimationCompleteCallback)
    {
        // This relies on Awake having set the label to the old total, so the difference is the
        // gold just earned.
        animationText.text = "+" + (GameModel.CurrencyModel.Gold - int.Parse(goldText.text));
        _onAnimationCompleteCallback = onAnimationCompleteCallback;
        _goldAnimator.SetBool("isAnimatingGold", true);
        animationText.gameObject.SetActive(true);
    }

    public void AnimatorGoldAnimationComplete()
    {
        _goldAnimator.SetBool("isAnimatingGold", false);
        _shouldIncrementGoldText = true;
    }

    private void Awake()
    {
        _goldAnimator = GetComponent<Animator>();
        goldText.text = (GameModel.CurrencyModel.Gold - BattleModel.GoldEarned).ToString();
        animationText.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (_shouldIncrementGoldText)
            IncrementGold();
    }

    private void IncrementGold()
    {
        int goldValue = int.Parse(goldText.text);

        // Worked example: from 100 toward 120, the label reads 102, then 106, then 114, then 130.
        // The next frame takes the else branch and clamps the label to 120.
        if (goldValue < GameModel.CurrencyModel.Gold)
        {
            goldText.text = (goldValue + _goldIncrement).ToString();
            _goldIncrement += _goldIncrement;
        }
        else
        {
            _shouldIncrementGoldText = false;
            goldText.text = GameModel.CurrencyModel.Gold.ToString();
            if (_onAnimationCompleteCallback != null)
                _onAnimationCompleteCallback();
        }
    }
}

/*
 * A party member's card on the results screen. It shows name, level and an experience bar, and
 * animates the experience gained in the last battle. Setup shows the stored values, then merges
 * BattleModel.PartyStatsList into the PartyMember and works out the gain. The level label keeps
 * the old level, and the animation loops on it. Each full-bar tween triggers the level-up
 * animator. AnimatorIncrementLevel raises the label, and AnimatorLevelUpComplete empties the bar
 * and runs the animation again, until the label matches the new level.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WarriorCard : MonoBehaviour
{
    [SerializeField] private Image experienceFill;
    [SerializeField] private Text warriorNameText;
    [SerializeField] private Text currentLevelText;
    [SerializeField] private Text maxLevelText;
    [SerializeField] private Text experienceText;
    [SerializeField] private Image warriorImage;
    [SerializeField] private Animator levelUpAnimator;
    [SerializeField] private Animator experienceAnimator;
    
    private Action _onAnimationCompleteCallback;
    private PartyMember _partyMember;
    private int _experienceGained;
    /// <summary>
    /// This is the duration in seconds of each fill tween, including each full bar during a
    /// level-up.
    /// </summary>
    [SerializeField] private float experienceFillDuration = 1f;

    public void Setup(PartyMember partyMember)
    {
        _partyMember = partyMember;
        warriorNameText.text = _partyMember.name;
        currentLevelText.text = _partyMember.currentLevel.ToString();
        maxLevelText.text = WarriorStats.LEVEL_CAP.ToString();

        // Calculate experience fill amount in the frst render
        experienceFill.fillAmount = (_partyMember.currentLevel == WarriorStats.LEVEL_CAP) ? 1 : CalculateFillAmount(_partyMember.experience, _partyMember.currentLevel);
        // When there are no battle results, the card just shows the stored values and no gain is
        // computed.
        if (BattleModel.PartyStatsList != null)
        {
            UpdateWarriorStats();
        }

        LoadCardImage();
    }

    private void UpdateWarriorStats()
    {
        foreach (var stats in BattleModel.PartyStatsList)
        {
            // Worked example: a warrior at level 3 with 40 experience, a threshold of 100 for
            // level 3 and 150 for level 4, ending at level 5 with 10, gains 10 + 60 + 150 = 220.
            if(stats.WarriorName != _partyMember.name)
                continue;

            // Let's check if a warrior leveled up
            if (_partyMember.currentLevel < stats.Level)
            {
                // Get how much experience a character earned if he kills the last enemy in a wave
                _experienceGained = stats.Experience + Mathf.RoundToInt(BattleUtils.CalculateLevelExperienceThreshold(_partyMember.currentLevel) - _partyMember.experience);
                // Each level passed on the way adds its whole threshold.
                for (var level = _partyMember.currentLevel + 1; level < stats.Level; level++)
                    _experienceGained += Mathf.RoundToInt(BattleUtils.CalculateLevelExperienceThreshold(level));
            }
            else
            {
                // At the same level the gain is the plain difference, so going from 40 to 70 shows
                // +30.
                _experienceGained = stats.Experience - _partyMember.experience;
            }

            // Update Party Member data
            _partyMember.currentLevel = stats.Level;
            // The member is updated only after the gain is computed, because the gain reads the
            // old level and experience.
            _partyMember.experience = stats.Experience;
        }
    }

    private void LoadCardImage()
    {
        // The resource path uses the member's name in lower case, so card images must be named
        // that way.
        string cardPath = string.Format("CardImages/card_{0}", _partyMember.name.ToLower());
        Sprite spriteImage = Resources.Load(cardPath, typeof(Sprite)) as Sprite;

        if (spriteImage != null)
        {
            // Set new image and resize card size based on he size of the card image
            warriorImage.sprite = spriteImage;
            // The card is resized to the sprite's bounds, so the frame follows each image's own
            // size.
            warriorImage.rectTransform.sizeDelta = new Vector2(warriorImage.sprite.bounds.size.x, warriorImage.sprite.bounds.size.y);
        }
        else
        {
            Debug.LogWarningFormat("Could not load the following card: Resources/{0}", cardPath);
        }
    }

    public void InitialiseExperienceAnimation(Action onAnimationCompleteCallback)
    {
        _onAnimationCompleteCallback = onAnimationCompleteCallback;
        // With no battle results the callback is stored but not called here.
        if (BattleModel.PartyStatsList == null)
        {
            return;
        }
        foreach (var stats in BattleModel.PartyStatsList)
        {
            if(stats.WarriorName != _partyMember.name)
                continue;

            // No experience to show and no level left to count up means no animation, so the
            // callback fires straight away; at the cap the experience is 0 and the bar stays full.
            if (stats.Experience == 0 && stats.Level == int.Parse(currentLevelText.text))
            {
                _onAnimationCompleteCallback();
                continue;
            }

            // This shows the total gain computed in UpdateWarriorStats, not the share of the
            // current bar.
            experienceText.text = "+" + _experienceGained;

            if (!experienceAnimator.GetBool("isAnimatingExperience"))
            {
                experienceAnimator.SetBool("isAnimatingExperience", true);
            }

            // The bar fills fully while the label is below the final level. For example, with the
            // label at 3 and the final level 5, it fills fully twice, then partly at level 5.
            float fill = (stats.Level == int.Parse(currentLevelText.text)) ? CalculateFillAmount(stats.Experience, stats.Level) : 1f;
            
            // SetUpdate(true) runs the tween independently of Time.timeScale, so it still plays if
            // the game is paused.
            experienceFill.DOFillAmount(fill, experienceFillDuration).SetUpdate(true).SetEase(DG.Tweening.Ease.OutExpo).OnComplete(() => {
                if(fill >= 1f)
                    levelUpAnimator.SetBool("isAnimatingLevelUp", true);
                else
                    _onAnimationCompleteCallback();
            });
        }
    }

    public void AnimatorLevelUpComplete()
    {
        levelUpAnimator.SetBool("isAnimatingLevelUp", false);
        if (_partyMember.currentLevel < WarriorStats.LEVEL_CAP) // Prevent reseting the fill amount to 0
        {
            experienceFill.fillAmount = 0;
        }
        // The loop repeats with the same callback, now comparing against the raised level label.
        InitialiseExperienceAnimation(_onAnimationCompleteCallback);
    }

    /// <summary>
    /// The label is raised one step per call and stops at LEVEL_CAP.
    /// </summary>
    public void AnimatorIncrementLevel()
    {
        int level = int.Parse(currentLevelText.text);
        if (level == WarriorStats.LEVEL_CAP)
        {
            return;
        }

        level += 1;
        currentLevelText.text = level.ToString();
    }

    /// <summary>
    /// For example, 50 experience against a threshold of 200 gives 0.25. Zero experience returns 0
    /// without looking up a threshold.
    /// </summary>
    private float CalculateFillAmount(int experience, int level)
    {
        if (experience == 0)
        {
            return 0;
        }

        float experienceThreshold = BattleUtils.CalculateLevelExperienceThreshold(level);
        float fillAmount = experience / experienceThreshold;

        return fillAmount;
    }
}

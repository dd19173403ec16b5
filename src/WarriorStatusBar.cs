/*
 * Shows a floating health and mana bar that tracks a warrior on screen. Init caches the warrior,
 * sets both bars from its stats, places the bar and hides it; the owner calls UpdateBarPosition to
 * keep it over the target. On a health change the main bar jumps to the new value while a
 * transition bar tweens there, and after a pause the bar hides itself. On a mana change the slot
 * sprites are swapped and the bar hides after one second. Only one DOTween sequence is tracked at
 * a time, and Show and Hide complete any running one first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WarriorStatusBar : MonoBehaviour
{
    private const float BAR_ANIMATION_SPEED = 0.2f;
    private const int TOTAL_MANA_SLOTS = 1;

    [SerializeField] private Image transitionBar;
    [SerializeField] private Image bar;
    [SerializeField] private Image barBG;
    [SerializeField] private Text levelText;
    [SerializeField] private Vector2 followOffset;
    [SerializeField] private Image[] manaSpots;
    [SerializeField] private Sprite fullManaSprite;
    [SerializeField] private Sprite emptyManaSprite;
    [SerializeField] private HorizontalLayoutGroup manaGroupContainer;

    private Transform _target;
    private RectTransform _rectTransform;
    private WarriorView _warriorView;
    private float _currentHealth;
    private int _currentMana;

    private Sequence _activeSequence;

    public WarriorStatusBar()
    {

    }

    public void Init(bool isPlayer, WarriorView warriorView)
    {
        levelText.text = warriorView.Stats.Level.ToString();

        _warriorView = warriorView;
        _target = warriorView.transform;
        _rectTransform = GetComponent<RectTransform>();

        _currentMana = warriorView.Stats.Mana;

        if (!isPlayer)
        {
            manaGroupContainer.gameObject.SetActive(false);
        }
        
        // Health is kept as a fraction of the maximum. For example, 30 of 120 gives 0.25, which is
        // applied to both bars.
        _currentHealth = (float)_warriorView.Stats.Health / _warriorView.Stats.MaxHealth;
        SetHealthBarPositions(_currentHealth, _currentHealth);

        SetManaPoints(_currentMana);

        UpdateBarPosition();

        Hide();
    }

    public void UpdateBarPosition()
    {
        Vector2 worldPosition = _target.transform.position;
        worldPosition += followOffset;

        Vector2 viewport = Camera.main.WorldToViewportPoint(worldPosition);
        // The viewport coordinates (0 to 1) are used directly as both anchors, which pins the bar
        // to the target. followOffset is added in world units before the conversion.
        _rectTransform.anchorMin = viewport;
        _rectTransform.anchorMax = viewport;
    }

    public void AnimateBarHealth(int healthChange)
    {
        Show();
        
        // A positive healthChange lowers health. For example, a change of 30 against a maximum of
        // 120 takes 0.75 down to 0.5. The result is clamped to between 0 and 1.
        float change = (float)healthChange / _warriorView.Stats.MaxHealth;
        _currentHealth = Mathf.Clamp(_currentHealth - change, 0f, 1f);

        // The transition bar starts at the main bar's old width, and the main bar jumps straight
        // to the new value. The tween then scales the transition bar to match.
        SetHealthBarPositions(bar.transform.localScale.x, _currentHealth);
        
        _activeSequence = DOTween.Sequence();
        _activeSequence.Append(transitionBar.transform.DOScaleX(_currentHealth, BAR_ANIMATION_SPEED));
        _activeSequence.AppendInterval(0.5f);
        _activeSequence.AppendCallback(() =>
        {
            _activeSequence = null;
            Hide();
        });

        _activeSequence.Play();
    }

    public void AnimateMana()
    {
        // When mana is unchanged this returns early, so Show only starts a hide timer when mana
        // actually changed.
        if (_warriorView.Stats.Mana == _currentMana)
        {
            return;
        }

        _currentMana = _warriorView.Stats.Mana;
        SetManaPoints(_currentMana);

        _activeSequence = DOTween.Sequence();
        _activeSequence.AppendInterval(1);
        _activeSequence.AppendCallback(() =>
        {            
            _activeSequence = null;
            Hide();
        });

        _activeSequence.Play();
    }

    public void Show(WarriorView selectedTarget = null)
    {
        FinishExistingAnimation();
        gameObject.SetActive(true);
        AnimateMana();
    }

    public void Hide()
    {
        FinishExistingAnimation();
        gameObject.SetActive(false);
    }

    private void FinishExistingAnimation()
    {
        // Complete jumps the running sequence straight to its end.
        if (_activeSequence != null)
        {
            _activeSequence.Complete();
        }
    }

    private void SetHealthBarPositions(float transitionPosition, float healthPosition)
    {
        transitionBar.transform.localScale = new Vector2(transitionPosition, 1);
        bar.transform.localScale = new Vector3(healthPosition, 1, 1);
    }

    private void SetManaPoints(int mana)
    {
        // TOTAL_MANA_SLOTS is 1, so only manaSpots[0] is set: it shows full when mana is at least
        // 1 and empty otherwise.
        for (int i = 0; i < TOTAL_MANA_SLOTS; i++)
        {
            manaSpots[i].sprite = i < mana ? fullManaSprite : emptyManaSprite;
        }
    }    
}

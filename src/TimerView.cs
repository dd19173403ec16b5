/*
 * Drives a countdown bar. An Image's fill drains from 1 to 0 over the total time, the bar blends
 * toward red once the fill is at or below 0.35, and a callback runs when the fill reaches zero.
 * There is no per-frame Update here, so the owner must call Init, then StartTimer, then
 * UpdateTimer every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerView : MonoBehaviour
{
    private const float LERP_DURATION = 1.0f;

    private Image _timerImage;
    private float _totalTime;
    private float _currentTime;
    private System.Action _onTimeUpCallback;
    private bool _active;
    private float _lerpTime;
    private Color _timerBarColor;

    public TimerView()
    {

    }

    void Awake()
    {
        _timerImage = GetComponent<Image>();
        _timerImage.fillAmount = 1;

        _timerBarColor = _timerImage.color;
    }

    void Reset()
    {
        _currentTime = _totalTime;
        _timerImage.fillAmount = 1;
    }

    public void Init(float totalTime)
    {
        _totalTime = totalTime;
        _active = false;
        Reset();
    }

    public void StartTimer(System.Action onTimeUpCallback)
    {
        Reset();

        _onTimeUpCallback = onTimeUpCallback;
        _active = true;
    }

    public void StopTimer()
    {
        _onTimeUpCallback = null;
        _active = false;
    }

    public void UpdateTimer()
    {
        bool tutorialIsActive = SystemModel.TutorialController.IsTutorialActive();

        // The timer neither drains nor changes colour while a tutorial is active.
        if (!_active || tutorialIsActive)
        {
            return;
        }       

        _currentTime = Mathf.Max(_currentTime - Time.deltaTime, 0f);
        // For example, with a total of 10 seconds and 6.5 seconds elapsed, the current time is 3.5
        // and the fill is 0.35, which reaches the warning threshold.
        _timerImage.fillAmount = _currentTime / _totalTime;

        if (_timerImage.fillAmount <= 0.35f + Mathf.Epsilon)
        {
            _timerImage.color = Color.Lerp(_timerBarColor, new Color(1, 0, 0), _lerpTime);
            // Color.Lerp clamps its factor, so the bar reaches full red after one second in the
            // warning zone. The factor resets whenever the fill rises back above the threshold.
            _lerpTime += Time.deltaTime / LERP_DURATION;
        }
        else
        {
            _lerpTime = 0f;
            _timerImage.color = _timerBarColor;
        }

        // While the fill stays at zero, the callback runs on every update until StopTimer clears
        // it.
        if (_timerImage.fillAmount <= 0 && _onTimeUpCallback != null)
        {
            _onTimeUpCallback();
        }
    }
}

/*
 * Creates a full-screen Image under the scene object named Canvas, draws it above its siblings,
 * keeps it across scene loads and steps its alpha toward a target each frame. Create builds the
 * object and starts FadeIn, which stores the speed that FadeOut later reverses, so FadeOut needs
 * an earlier FadeIn. Each transition ends by passing this fader to the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ScreenFader : MonoBehaviour
{
	private bool _animating;
	private Image _image;

	private Color _color;
	private float _transitionSpeed;
	private float _alphaIncrement;
	private float _alphaTarget;
	private float _alphaMax;
	private Action _onTransitionComplete;

    public static void Create(Action<ScreenFader> onFadeInComplete, bool skipFadeIn = false, float speed = 0.04f, Color fadeColor = default(Color), float targetAlpha = 1f)
    {
        GameObject gameObject = new GameObject("ScreenFader");
        gameObject.AddComponent<CanvasRenderer>();
        Image image = gameObject.AddComponent<Image>();
        
        // The default fade colour is transparent black. Only its alpha is set here: 1 shows the
        // cover at once, and 0 fades it in.
        fadeColor.a = skipFadeIn ? 1 : 0;
        image.color = fadeColor;
        
        GameObject canvas = GameObject.Find("Canvas");
        gameObject.transform.SetParent(canvas.transform, false);
        gameObject.transform.SetAsLastSibling();

        gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0f);
        gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 1f);
		
		DontDestroyOnLoad(gameObject);

        // Awake has already run inside AddComponent, so _image is set before any Update.
        gameObject.AddComponent<ScreenFader>().FadeIn(onFadeInComplete, speed, fadeColor, targetAlpha);
    }

	private void Awake()
	{
		_image = GetComponent<Image>();
	}

	public void FadeIn(Action<ScreenFader> onFadeInComplete, float speed, Color color, float targetAlpha)
	{
		_color = color;
		_animating = true;
		_transitionSpeed = speed;
		_alphaIncrement = _transitionSpeed;
		_alphaMax = targetAlpha;
		_alphaTarget = targetAlpha;
        _onTransitionComplete = () => { if (onFadeInComplete != null) onFadeInComplete(this); };
	}

	public void FadeOut(Action<ScreenFader> onFadeOutComplete)
	{
		_animating = true;
		_alphaIncrement = -_transitionSpeed;
		_alphaTarget = 0f;
        _onTransitionComplete = () => { if (onFadeOutComplete != null) onFadeOutComplete(this); };
	}

	private void Update()
	{
		if (_animating)
		{
            // Alpha moves by a fixed step per frame, not per second. The clamp lands exactly on 0
            // or the maximum, so the equality test below can succeed. At 0.04, a fade from 0 to 1
            // takes 25 frames.
            _color.a = Mathf.Clamp(_color.a + _alphaIncrement, 0f, _alphaMax);
            _image.color = _color;
            
			// Have we reached our target alpha
			if (_image.color.a == _alphaTarget)
			{
				_animating = false;
				_onTransitionComplete();
			}
		}
	}

}

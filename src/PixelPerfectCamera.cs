/*
 * Sizes the main camera's orthographic view so that one world unit spans pixelsToUnits screen
 * pixels vertically.
 */
using UnityEngine;

public class PixelPerfectCamera : MonoBehaviour
{

	[SerializeField]
	private float pixelsToUnits = 100f;

	private void Awake()
	{
		Camera.main.orthographicSize = Screen.height / pixelsToUnits / 2;
	}

}

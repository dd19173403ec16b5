/*
 * Replaces the sibling Text component's text on Awake with the localized string for the serialized
 * key.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class LocalText : MonoBehaviour
{
	[SerializeField]
	private string key;

	private void Awake()
	{
		GetComponent<Text>().text = LocalizationManager.GetText(key);
	}
}

/*
 * Keeps an ordered list of parsed JSON tables and looks keys up in them. Initialise picks a
 * language code and parses the base file whose asset name matches it. LoadConversationText then
 * appends the conversation table for that code, so Initialise must run first. GetText searches the
 * tables in load order, so the base file wins over later ones, and it returns the key itself when
 * nothing matches or nothing is loaded.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public static class LocalizationManager 
{
	private static string _loadedLanguage;
	private static List<JSONNode> _localizedEntries = new List<JSONNode>();
	
	public static void Initialise(TextAsset[] baseLocaleFiles)
	{
		// Calling Initialise again appends another base table rather than replacing the first.
		_loadedLanguage = DetermineLanguageCode();
		
		TextAsset baseResource = GetBaseTextAsset(baseLocaleFiles);
		_localizedEntries.Add(JSON.Parse(baseResource.text));
	}

	public static void LoadConversationText()
	{
        // The path is built from the chosen code, so with "en" it loads Locales/Conversations-en.
        TextAsset conversationResource = Resources.Load("Locales/Conversations-" + _loadedLanguage) as TextAsset;
        _localizedEntries.Add(JSON.Parse(conversationResource.text));
	}

	public static string GetText(string key)
	{
		if (_localizedEntries.Count == 0)
		{
			Debug.LogError("An attempt was made to retrieve localization data before it has been loaded! " + key);
			return key;
		}
		
		for (int i = 0; i < _localizedEntries.Count; i++)
		{
			if (_localizedEntries[i][key] != null)
			{
				return _localizedEntries[i][key];
			}
		}
		
		Debug.LogErrorFormat("The language key '{0}' could not be found for language {1}!", key, _loadedLanguage);
		return key;
	}

	private static string DetermineLanguageCode()
	{
		switch (Application.systemLanguage)
		{
            case SystemLanguage.English:
                return "en";
			default:
				return "en";
		}
	}
	
	private static TextAsset GetBaseTextAsset(TextAsset[] baseLocaleFiles)
	{
		foreach (TextAsset textAsset in baseLocaleFiles)
		{
			// Matching is by exact asset name, so the base file for "en" must be an asset named
			// "en".
			if (textAsset.name == _loadedLanguage)
			{
				return textAsset;
			}
		}

		throw new UnityException(string.Format("The locale file {0} could not be found! Please make sure it is assigned to the Bootstrap class in the Inspector!", _loadedLanguage));
	}
}

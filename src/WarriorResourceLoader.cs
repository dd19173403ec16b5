/*
 * Loads warrior prefabs and configs one name at a time, skipping names already stored in
 * BattleModel.BattleResources. A name comes from the Resources folder when its prefab is there,
 * and otherwise from an asset bundle requested through the loading screen. Both paths end in
 * OnWarriorLoaded, which stores the prefab, parses the config, removes the name and calls
 * LoadNextCharacter again. The callback fires once the list is empty. The list passed in is held
 * by reference and consumed from its front, so the caller's list ends empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WarriorResourceLoader : IResourceLoader
{
    private readonly List<String> _characterNames;
    private int _itemsToLoad;
    private int _itemsLoaded;
    private float _progressPerItem;
    private Action _onLoadComplete;
    
    private WWW _www;
    private LoadingScreen _loadingScreen;

    public WarriorResourceLoader(List<String> characterNames)
    {
        _characterNames = characterNames;
        // The item count is fixed at construction, and later removals from the list do not change
        // it.
        _itemsToLoad = _characterNames.Count;
        _progressPerItem = 1f / _itemsToLoad;
    }

    public void LoadAsset(Action onLoadComplete, LoadingScreen loadingScreen)
    {
        _onLoadComplete = onLoadComplete;
        _loadingScreen = loadingScreen;

        LoadNextCharacter();
    }

    private void LoadNextCharacter()
    {
        // Each step works on element 0, so the front of the list is always the name in progress.
        if (_characterNames.Count == 0)
        {
            _onLoadComplete.Invoke();
        }
        else
        {
            // Check if the warrior has already been loaded
            if (BattleModel.BattleResources.warriorPrefabs != null && BattleModel.BattleResources.warriorPrefabs.ContainsKey(_characterNames[0]))
            {
                _characterNames.RemoveAt(0);
                _itemsLoaded++;
                LoadNextCharacter();
                return;
            }
            
            // Attempt to load character from resources, otherwise try to download dynamically
            GameObject resourceWarriorPrefab = Resources.Load(String.Format("Prefabs/Warriors/{0}", _characterNames[0]), typeof(GameObject)) as GameObject;
            TextAsset resourceWarriorConfig = Resources.Load(string.Format("WarriorConfig/{0}", _characterNames[0]), typeof(TextAsset)) as TextAsset;
            // Resources loads are synchronous, so this branch recurses without waiting a frame.
            if (resourceWarriorPrefab != null)
            {
                OnWarriorLoaded(resourceWarriorPrefab, resourceWarriorConfig); 
            }
            else
            {
                String assetBundlePath = string.Format("Warriors/{0}", _characterNames[0].ToLower());
                _www = _loadingScreen.LoadAssetBundle(assetBundlePath, OnCharacterBundleLoaded);
            }
        }
    }

    public float GetLoadProgress()
    {
        // Progress is the finished items plus the current download's share. With 4 names each is
        // worth 0.25, so 2 loaded and a download at 50% give 0.5 + 0.125 = 0.625.
        return _itemsLoaded * _progressPerItem + (_www == null ? 0f : _www.progress * _progressPerItem);
    }
    
    #region Event Handlers
    
    private void OnWarriorLoaded(GameObject warriorPrefab, TextAsset warriorConfig)
    {
        BattleResources resources = BattleModel.BattleResources;
        if (resources.warriorPrefabs == null)
        {
            resources.warriorPrefabs = new Dictionary<string, GameObject>();
        } 
        
        resources.warriorPrefabs.Add(_characterNames[0], warriorPrefab);
        // Reassigned after the change so that it holds even if BattleResources is a value type.
        BattleModel.BattleResources = resources;
        
        _characterNames.RemoveAt(0);
        _itemsLoaded++;

        WarriorConfigParser warriorConfigParser = new WarriorConfigParser();
        warriorConfigParser.ParseWarriorConfig(warriorConfig.text);
        
        LoadNextCharacter();
    }
    
    private void OnCharacterBundleLoaded(AssetBundle assetBundle)
    {
        string characterName = _characterNames[0];
        // The finished download is counted in _itemsLoaded from here on.
        _www = null;
        
        // Store the asset bundle for future use
        BattleResources resources = BattleModel.BattleResources;
        if (resources.assetBundles == null)
        {
            resources.assetBundles = new Dictionary<string, AssetBundle>();
        }
        
        // Bundles are stored by name through the indexer, so a repeated name overwrites rather
        // than throws.
        resources.assetBundles[characterName] = assetBundle;
        BattleModel.BattleResources = resources;

        // Load resources from AssetBoundle
        GameObject warriorPrefab = assetBundle.LoadAsset(String.Format("assets/resources/prefabs/warriors/{0}.prefab", characterName), typeof(GameObject)) as GameObject;
        TextAsset warriorConfig = assetBundle.LoadAsset(String.Format("assets/resources/warriorconfig/{0}.json", characterName), typeof(TextAsset)) as TextAsset;
        OnWarriorLoaded(warriorPrefab, warriorConfig);
    }
    
    #endregion
}

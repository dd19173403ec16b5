/*
 * Supplies the battle's dungeon prefab by one of three routes. It keeps the prefab already in
 * BattleResources when the names match, or loads it from Resources, or fetches it from an
 * environment asset bundle. The chosen prefab is stored into BattleModel.BattleResources before
 * completion is signalled.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class DungeonResourceLoader : IResourceLoader
{
    private string _dungeonName;
    private Action _onLoadComplete;
    private WWW _www;
    private const string DUNGEON_BUNDLE_KEY = "Dungeon-Bundle";

    public DungeonResourceLoader(string dungeonName)
    {
        _dungeonName = dungeonName;
    }

    public void LoadAsset(Action onLoadComplete, LoadingScreen loadingScreen)
    {
        GameObject dungeonPrefab = BattleModel.BattleResources.dungeonPrefab;
        // Names are compared case-insensitively. A match calls back at once, without storing the
        // callback or starting a download, so progress stays 0.
        if (dungeonPrefab != null && dungeonPrefab.name.ToLower() == _dungeonName.ToLower())
        {
            onLoadComplete();
        }
        else
        {
            _onLoadComplete = onLoadComplete;
            string dungeonPath = BattleUtils.BuildEnvironmentPath(_dungeonName) + "/" + _dungeonName;
            Debug.Log(dungeonPath);
            GameObject prefab = Resources.Load(dungeonPath, typeof(GameObject)) as GameObject;

            if (prefab != null)
            {
                OnDungeonLoaded(prefab);
            }
            else
            {
                // The loading screen's coroutine calls OnDungeonBundleLoaded when the download
                // ends.
                _www = loadingScreen.LoadAssetBundle(string.Format("Environments/{0}", _dungeonName), OnDungeonBundleLoaded);
            }
        }
    }

    public float GetLoadProgress()
    {
        return _www == null ? 0 : _www.progress;
    }

    private void OnDungeonLoaded(GameObject dungeonPrefab)
    {
        BattleResources battleResources = BattleModel.BattleResources;
        battleResources.dungeonPrefab = dungeonPrefab;
        BattleModel.BattleResources = battleResources;

        _onLoadComplete();
    }

    private void OnDungeonBundleLoaded(AssetBundle assetBundle)
    {
        BattleResources battleResources = BattleModel.BattleResources;
        if (battleResources.assetBundles == null)
        {
            battleResources.assetBundles = new Dictionary<string, AssetBundle>();
        }
        // Only one dungeon bundle is kept, under the fixed key. The previous bundle is unloaded,
        // along with objects loaded from it, before the new one takes its place.
        if (battleResources.assetBundles.ContainsKey(DUNGEON_BUNDLE_KEY))
        {
            battleResources.assetBundles[DUNGEON_BUNDLE_KEY].Unload(true);
            battleResources.assetBundles.Remove(DUNGEON_BUNDLE_KEY);
        }
        battleResources.assetBundles[DUNGEON_BUNDLE_KEY] = assetBundle;

        // The path lower-cases the fixed folders but uses the dungeon name as given, for both the
        // folder and the prefab file.
        GameObject dungeonPrefab = assetBundle.LoadAsset(string.Format("assets/resources/prefabs/environments/{0}/{1}.prefab", _dungeonName, _dungeonName), typeof(GameObject)) as GameObject;
        OnDungeonLoaded(dungeonPrefab);
    }
}

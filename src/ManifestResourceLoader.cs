/*
 * Loads a battle's level manifest by name, first from Resources and otherwise from a downloaded
 * asset bundle. It passes the manifest text and the map node to BattleParser, then signals
 * completion.
 */
using System;
using UnityEngine;

public class ManifestResourceLoader : IResourceLoader
{
    private string _manifestFileName;
    private string _mapNode;
    private Action _onLoadComplete;
    private WWW _www;

    public ManifestResourceLoader(string manifestFileName, string mapNode)
    {
        _manifestFileName = manifestFileName;
        _mapNode = mapNode;
    }

    public void LoadAsset(Action onLoadComplete, LoadingScreen loadingScreen)
    {
        _onLoadComplete = onLoadComplete;
        TextAsset battleManifest = Resources.Load(string.Format("LevelManifests/{0}", _manifestFileName)) as TextAsset;

        if (battleManifest != null)
            ParseBattleManifest(battleManifest);
        else
        {
            // Bundle names are lower-cased, while the asset path inside the bundle keeps the name
            // as given.
            _www = loadingScreen.LoadAssetBundle(string.Format("Manifests/{0}", _manifestFileName.ToLower()), OnManifestBundleLoaded);
        }
    }

    public float GetLoadProgress()
    {
        // Zero when the manifest came from Resources, since no download ran.
        return _www == null ? 0 : _www.progress;
    }

    private void ParseBattleManifest(TextAsset battleManifest)
    {
        BattleParser manifestParser = new BattleParser();
        manifestParser.ParseBattleConfig(battleManifest.text, _mapNode);
        _onLoadComplete();
    }

    private void OnManifestBundleLoaded(AssetBundle assetBundle)
    {
        TextAsset battleManifest = assetBundle.LoadAsset(string.Format("assets/resources/levelmanifests/{0}.json", _manifestFileName), typeof(TextAsset)) as TextAsset;
        ParseBattleManifest(battleManifest);
        // Parsing and the completion callback both run before the bundle is unloaded.
        assetBundle.Unload(true);
    }
}

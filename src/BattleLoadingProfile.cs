/*
 * Loads a battle as a chain of four resource loaders: the level manifest, the "Battle" scene, the
 * dungeon environment, then warrior assets. Each loader is started from the previous one's
 * completion callback through LoadNextResource. _itemsLoaded and _itemLoading are the shared state
 * that GetLoadingProgress reads while the chain runs. After the last loader, player stats and the
 * battle engine are set up and the loading screen's callback runs. Once the screen is gone, start
 * events fire and the battle begins through the wave-start trigger check.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BattleLoadingProfile : ILoadingProfile
{
    /// <summary>
    /// Must match the number of LoadNextResource steps in the chain, so that the progress sum
    /// reaches exactly 1 at its end.
    /// </summary>
    private const int ITEMS_TO_LOAD = 4;

    private int _itemsLoaded;
    private float _progressPerItem;
    private IResourceLoader _itemLoading;
    private LoadingScreen _loadingScreen;
    private Action _onLoadComplete;

    private string _battleId;
    private string _mapNodeId;
    private string _battleStatus;

    public BattleLoadingProfile(string battleID, string mapNodeId, string battleStatus)
    {
        _battleId = battleID;
        _mapNodeId = mapNodeId;
        _battleStatus = battleStatus;
    }

    public void BeginLoad(LoadingScreen loadingScreen, Action onLoadComplete)
    {
        _itemsLoaded = 0;
        _loadingScreen = loadingScreen;
        _onLoadComplete = onLoadComplete;
        // With four items, each step is worth 0.25 of the bar.
        _progressPerItem = 1.0F / ITEMS_TO_LOAD;
        LoadManifest();
    }

    public float GetLoadingProgress()
    {
        // Whole items plus the share of the loader in flight. With two items done and the current
        // loader at 0.5, this gives 2 × 0.25 + 0.5 × 0.25 = 0.625. Once all four count, the first
        // term alone is 1.
        return _itemsLoaded * _progressPerItem + _itemLoading.GetLoadProgress() * _progressPerItem;
    }

    public bool RequiresLoadingScreen()
    {
        return true;
    }

    public void OnLoadingScreenRemoved()
    {
        FireBattleStartedEvent();
        WaveTrigger trigger = new WaveTrigger
        {
            battleId = _battleId,
            wave = 1
        };

        // Passed to the trigger check as its continuation, so the battle starts only when the
        // check calls it.
        Action method = delegate
        {
            GameObject.Find("BattleEngine").GetComponent<BattleEngine>().StartBattle();
        };
        TriggerSystem.CheckTrigger(trigger, TriggerType.ON_WAVE_START, method);
    }

    public string GetLoadingTargetId()
    {
        return string.Format("battle-{0}-wave-1", _battleId);
    }

    private void LoadManifest()
    {
        // Each step names the next as its completion callback, which fixes the order: manifest,
        // scene, dungeon, warriors.
        LoadNextResource(new ManifestResourceLoader(_battleId, _mapNodeId), LoadBattleScene);
    }

    private void LoadBattleScene()
    {
        LoadNextResource(new SceneResourceLoader("Battle"), LoadDungeonPrefab);
    }

    private void LoadDungeonPrefab()
    {
        LoadNextResource(new DungeonResourceLoader(BattleModel.BattleEnvironment), LoadWarriors);
    }

    private void LoadWarriors()
    {
        List<string> requiredWarriors = RequiredWarriors();

        // Cached warrior prefabs that this battle does not need are dropped before the loader runs
        // for the list.
        RemoveUnusedWarriorAssets(requiredWarriors);

        LoadNextResource(new WarriorResourceLoader(requiredWarriors), OnResourcesLoaded);
    }

    /// <summary>
    /// The active party members and the battle's enemy types, by name.
    /// </summary>
    public static List<string> RequiredWarriors()
    {
        // Duplicates are kept; a party member and an enemy with the same name both appear.
        List<string> requiredWarriors = new List<string>();

        foreach (PartyMember warrior in GameModel.PartyModel.ActivePartyMembers)
            requiredWarriors.Add(warrior.name);
        foreach (EnemyBattleData enemyWarrior in BattleModel.EnemyTypes)
            requiredWarriors.Add(enemyWarrior.enemyName);
        return requiredWarriors;
    }

    private void RemoveUnusedWarriorAssets(List<string> requiredWarriors)
    {
        if (BattleModel.BattleResources.warriorPrefabs == null)
            return;

        // Names are collected first because the dictionary cannot be changed while its keys are
        // being enumerated.
        List<string> warriorsToRemove = new List<string>();
        foreach (string warriorName in BattleModel.BattleResources.warriorPrefabs.Keys)
        {
            if (!requiredWarriors.Contains(warriorName))
                warriorsToRemove.Add(warriorName);
        }

        if (BattleModel.BattleResources.assetBundles == null)
            return;

        foreach (string warriorName in warriorsToRemove)
        {
            BattleModel.BattleResources.warriorPrefabs.Remove(warriorName);
            if (BattleModel.BattleResources.assetBundles.ContainsKey(warriorName))
            {
                // Unload(true) also unloads every object loaded from that bundle, which is why the
                // prefab entry is removed first.
                BattleModel.BattleResources.assetBundles[warriorName].Unload(true);
                BattleModel.BattleResources.assetBundles.Remove(warriorName);
            }
        }
    }

    private void OnResourcesLoaded()
    {
        BattleModel.CreatePlayerStats();
        GameObject.Find("BattleEngine").GetComponent<BattleEngine>().SetupBattle();

        _onLoadComplete();
    }

    private void LoadNextResource(IResourceLoader resourceToLoad, Action onResourceLoaded)
    {
        _itemLoading = resourceToLoad;
        _itemLoading.LoadAsset(delegate()
        {
            // Counting before the callback means the next loader's progress adds on top of the
            // finished items.
            _itemsLoaded += 1;
            onResourceLoaded();
        }, _loadingScreen);
    }

    private void FireBattleStartedEvent()
    {
        AppEvents.FireAreaVisitedEvent(string.Format("battle-{0}", _battleId));

        AppEvents.FireBattleStartedEvent();

        AppEvents.FireWaveStartedEvent(_battleStatus);

        AppEvents.FireSequenceEvent(BattleModel.NodeId, string.Format("battle-{0}", _battleId), true);
        AppEvents.FireSequenceEvent(BattleModel.NodeId, string.Format("battle-{0}-wave-{1}", _battleId, 0), true);
    }
}

/*
 * Runs app start-up as a queue of steps: identity connection, expansion-file check, config parsing
 * and notification scheduling. Each step calls ProcessNextItemInSequence when finished, and that
 * method drops the head of the list and runs the next step. After the queue empties, an optional
 * debug text asset chooses a test mode. Otherwise the MetaMap scene is loaded as a fifth counted
 * item. _itemsLoaded and _resourceLoader drive the progress value the loading screen polls.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class BootstrapLoadingProfile : ILoadingProfile
{
    private LoadingScreen _loadingScreen;
    private Action _onLoadComplete;
    private List<Action> _bootstrapSequence = new List<Action>();
    private IResourceLoader _resourceLoader;
    private int _itemsLoaded;
    private int _itemsToLoad;
    private float _progressPerItem;

    public BootstrapLoadingProfile()
    {
    }

    public bool RequiresLoadingScreen()
    {
        return true;
    }

    public void BeginLoad(LoadingScreen loadingScreen, Action onLoadComplete)
    {
        _onLoadComplete = onLoadComplete;
        _loadingScreen = loadingScreen;
        _bootstrapSequence.Add(ConnectToIdentity);
        _bootstrapSequence.Add(DownloadObb);
        _bootstrapSequence.Add(LoadConfigData);
        _bootstrapSequence.Add(SetupNotifications);
        // The extra item is the scene load in LoadIntoScene, so with four steps each item is worth
        // 1 / 5 = 0.2.
        _itemsToLoad = _bootstrapSequence.Count + 1;
        _progressPerItem = 1.0F / _itemsToLoad;

        // Only the first step is started here; the rest run from ProcessNextItemInSequence.
        _bootstrapSequence[0]();
    }

    public float GetLoadingProgress()
    {
        // Steps without a loader, such as config parsing, add nothing until they finish. After two
        // items with the expansion loader at 0.5, this gives 2 × 0.2 + 0.5 × 0.2 = 0.5.
        return _itemsLoaded * _progressPerItem + (_resourceLoader == null ? 0 : _resourceLoader.GetLoadProgress() * _progressPerItem);
    }

    public void OnLoadingScreenRemoved()
    {
        // The map loaded here is set up once it shows, as MapLoadingProfile does on a return.
        MetaMap map = GameObject.FindObjectOfType<MetaMap>();
        if (map != null)
            map.Init();
    }

    public string GetLoadingTargetId()
    {
        return "bootstrap";
    }

    private void ProcessNextItemInSequence()
    {
        _itemsLoaded++;
        // A finished step's loader is counted in _itemsLoaded from here on.
        _resourceLoader = null;
        // The running step stays at index 0 until it completes, so removing index 0 drops the step
        // that just called in.
        _bootstrapSequence.RemoveAt(0);

        if (_bootstrapSequence.Count > 0)
            _bootstrapSequence[0]();
        else
            OnBootstrapSequenceComplete();
    }

    private void ConnectToIdentity()
    {
        GameObject identityGameObject = new GameObject("IdentityService");
        IdentityService identityService = identityGameObject.AddComponent<IdentityService>();
        // The success flag is ignored; the sequence moves on either way.
        identityService.ConnectToIdentity(
            delegate(bool success)
            {
                ProcessNextItemInSequence();
            }
        );
    }

    private void DownloadObb()
    {
        _resourceLoader = new ObbResourceLoader();
        // ProcessNextItemInSequence is the completion callback, so the next step starts when the
        // loader reports done.
        _resourceLoader.LoadAsset(ProcessNextItemInSequence, _loadingScreen);
    }

    private void LoadConfigData()
    {
        // These parses run synchronously within one call, so the step completes as soon as they
        // return.
        TextAsset statFactorConfig = Resources.Load("StatFactors") as TextAsset;
        StatFactorsParser statFactorsParser = new StatFactorsParser();
        statFactorsParser.ParseConfig(statFactorConfig.text);

        TextAsset conversationAsset = Resources.Load("Conversations") as TextAsset;
        ConversationParser conversationParser = new ConversationParser();
        conversationParser.LoadConversationData(conversationAsset.text);
        
        TextAsset triggerAsset = Resources.Load("EventTriggers") as TextAsset;
        TriggerParser.LoadTriggerData(triggerAsset.text);

        TextAsset tutorialAsset = Resources.Load("Tutorials") as TextAsset;
        TutorialParser.LoadTutorialData(tutorialAsset.text);

        LevelDetailParser.Parse();
        LocalizationManager.LoadConversationText();

        ProcessNextItemInSequence();
    }

    private void SetupNotifications()
    {
        NotificationManager.Initialize();

        TextAsset notificationAsset = Resources.Load("Notifications") as TextAsset;
        List<NotificationDetails> notifications = NotificationParser.Parse(notificationAsset.text);
        // Notifications are cancelled against the parsed list before each one is scheduled again.
        NotificationManager.CancelUnseenNotifications(notifications);
        foreach(NotificationDetails n in notifications)
        {
            NotificationManager.ScheduleLocalNotification(n);
        }

        ProcessNextItemInSequence();
    }

    private void OnBootstrapSequenceComplete()
    {
        // When a Debug/Bootstrap text asset is present, it replaces the normal start with a test
        // mode.
        TextAsset bootstrapAsset = Resources.Load("Debug/Bootstrap") as TextAsset;
        if (bootstrapAsset != null)
        {
            LoadInTestMode (bootstrapAsset.text);
        }
        else
        {
            LoadIntoScene("MetaMap");
        }
    }

    private void LoadInTestMode(string testData)
    {
        JSONNode testDetails = JSON.Parse(testData);
        // The "mode" field picks the path; the "id" field is read only for a conversation.
        string gameMode = testDetails["mode"].Value;
        switch (gameMode)
        {
        case "conversation":
            _itemsLoaded ++;
            GameObject.Find("ConversationEngine").GetComponent<ConversationEngine>().LoadConversation(testDetails["id"].Value, null);
            break;
        case "battle":
            LoadIntoScene("Battle");
            break;
        default:
            // Any other mode starts the game as usual.
            LoadIntoScene("MetaMap");
            break;
        }

        // The file is deleted whichever mode ran.
        File.Delete("Assets/Resources/Debug/Bootstrap.json");
    }

    private void LoadIntoScene(string sceneName)
    {
        _resourceLoader = new SceneResourceLoader(sceneName);
        _resourceLoader.LoadAsset(delegate()
        {
            // Clearing the loader before counting keeps the finished scene from being counted
            // twice in the progress sum.
            _resourceLoader = null;
            _itemsLoaded++;
            _onLoadComplete();
        }, _loadingScreen);
    }
}

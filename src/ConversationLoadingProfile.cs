/*
 * Loads a conversation's background sprite, reusing it from ConversationResources when it is
 * cached. It then sets up the conversation view and signals completion. The conversation itself
 * starts when the loading screen is removed. Only one item is counted, so progress is the sprite
 * loader's share until it finishes.
 */
using System;
using UnityEngine;

public class ConversationLoadingProfile : ILoadingProfile
{
    private string _conversationId;
    private string _sceneToLoad;
    private LoadingScreen _loadingScreen;
    private Action _onLoadComplete;
    private int _itemsToLoad;
    private int _itemsLoaded;
    private float _progressPerItem;
    private IResourceLoader _itemLoading;

    public ConversationLoadingProfile(string conversationId, ConversationModel conversationModel)
    {
        _conversationId = conversationId;
        _sceneToLoad = conversationModel.BackgroundScene;
        _itemsToLoad = 1;
        _itemsLoaded = 0;
        // With one item, that item is worth the whole bar.
        _progressPerItem = 1.0F / _itemsToLoad;
    }

    public bool RequiresLoadingScreen()
    {
        return true;
    }

    public float GetLoadingProgress()
    {
        if (_itemLoading != null)
        {
            // While the sprite loads, this equals the loader's own figure, since _itemsLoaded is
            // still 0.
            return _progressPerItem * _itemsLoaded + _itemLoading.GetLoadProgress() * _progressPerItem;
        }
        else
        {
            return _progressPerItem * _itemsLoaded;
        }
    }

    public void BeginLoad(LoadingScreen loadingScreen, Action onLoadComplete)
    {
        _loadingScreen = loadingScreen;
        _onLoadComplete = onLoadComplete;
        LoadScene();
    }

    public void OnLoadingScreenRemoved()
    {
        GameObject.Find("ConversationEngine").GetComponent<ConversationEngine>().StartConversation();

        // No area event is fired when the background scene name is empty.
        if (_sceneToLoad != string.Empty)
            AppEvents.FireAreaVisitedEvent(string.Format("conversation-{0}", _sceneToLoad));
    }

    public string GetLoadingTargetId()
    {
        return string.Format("conversation-{0}", _conversationId);
    }

    private void LoadScene()
    {
        // A cached background skips the loader, and progress jumps from 0 to 1 in OnSceneLoaded.
        if (ConversationResources.BackgroundSprites.ContainsKey(_sceneToLoad))
            OnSceneLoaded();
        else
        {
            _itemLoading = new SpriteResourceLoader("ConversationScenes", _sceneToLoad);
            _itemLoading.LoadAsset(delegate()
            {
                // Stored under the scene name, so later conversations with the same background are
                // served from the cache.
                ConversationResources.BackgroundSprites.Add(_sceneToLoad, (_itemLoading as SpriteResourceLoader).GetLoadedSprite());
                // The finished loader is counted in _itemsLoaded from here on.
                _itemLoading = null;
                OnSceneLoaded();
            }, _loadingScreen);
        }
    }

    private void OnSceneLoaded()
    {
        _itemsLoaded++;

        GameObject.Find("ConversationEngine").GetComponent<ConversationEngine>().SetupConversationView();

        _onLoadComplete();
    }
}

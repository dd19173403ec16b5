using System;
using UnityEngine;

/// <summary>
/// Shows conversations, line by line. A persistent object of the boot scene.
/// </summary>
public class ConversationEngine : MonoBehaviour
{
    private Action _onComplete;

    public void LoadConversation(string conversationId, Action onComplete)
    {
        _onComplete = onComplete;
        SystemModel.LoadingScreen.Load(new ConversationLoadingProfile(conversationId, GameModel.GetConversationModel(conversationId)));
    }

    public void SetupConversationView()
    {
    }

    public void StartConversation()
    {
    }

    public void EndConversation()
    {
        if (_onComplete != null)
        {
            _onComplete();
        }
    }
}

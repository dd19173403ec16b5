/*
 * Holds one conversation at a time. LoadConversation stores the callback and model and hands
 * loading to the loading screen. SetupConversationView then shows the background and clears the
 * texts, and StartConversation shows the first line. Each tap of the next button advances a line
 * until EndConversation hides the view and fires the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows conversations: the background, then each line's speaker and text, a tap for the next.
/// A persistent object of the boot scene.
/// </summary>
public class ConversationEngine : MonoBehaviour
{
    [SerializeField] private GameObject conversationView;
    [SerializeField] private Image background;
    [SerializeField] private Text speakerText;
    [SerializeField] private Text lineText;
    [SerializeField] private Button nextButton;

    private ConversationModel _conversation;
    private int _line;
    private Action _onComplete;

    private void Awake()
    {
        // Kept across scene loads along with the button listener added next.
        DontDestroyOnLoad(gameObject);
        nextButton.onClick.AddListener(NextLine);
        conversationView.SetActive(false);
    }

    public void LoadConversation(string conversationId, Action onComplete)
    {
        _onComplete = onComplete;
        _conversation = GameModel.GetConversationModel(conversationId);
        SystemModel.LoadingScreen.Load(new ConversationLoadingProfile(conversationId, _conversation));
    }

    public void SetupConversationView()
    {
        // The indexer throws when the scene's sprite has not been loaded into
        // ConversationResources.
        background.sprite = ConversationResources.BackgroundSprites[_conversation.BackgroundScene];
        speakerText.text = string.Empty;
        lineText.text = string.Empty;
        conversationView.SetActive(true);
    }

    public void StartConversation()
    {
        _line = 0;
        ShowLine();
    }

    public void EndConversation()
    {
        conversationView.SetActive(false);
        _conversation = null;
        // The callback is cleared before it runs, so a callback that starts another conversation
        // keeps its own new callback.
        Action onComplete = _onComplete;
        _onComplete = null;
        if (onComplete != null)
        {
            onComplete();
        }
    }

    private void NextLine()
    {
        _line++;
        if (_line < _conversation.Lines.Count)
        {
            ShowLine();
        }
        else
        {
            EndConversation();
        }
    }

    private void ShowLine()
    {
        ConversationLine line = _conversation.Lines[_line];
        speakerText.text = line.speaker;
        lineText.text = LocalizationManager.GetText(line.textKey);
    }
}

using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A window the WindowManager opens on the Canvas. It runs on unscaled time, so it animates while
/// the game is paused; OnHidden is raised once Hide has finished, after Hide returns.
/// </summary>
public class UIWindow : TimeScaleIndependentUpdate
{
    private const float TRANSITION_TIME = 0.25f;

    public event Action OnHidden;

    public string WindowName { get; protected set; }

    protected WindowManager WindowManager { get { return SystemModel.WindowManager; } }

    protected override void Awake()
    {
        shouldPauseWithGame = false;
        base.Awake();
    }

    /// <summary>
    /// A card for each active party member, made from the prefab in the container.
    /// </summary>
    protected List<WarriorCard> AddPartyCards(WarriorCard prefab, UnityEngine.Transform container)
    {
        List<WarriorCard> cards = new List<WarriorCard>();
        foreach (PartyMember member in GameModel.PartyModel.ActivePartyMembers)
        {
            WarriorCard card = Instantiate(prefab);
            card.transform.SetParent(container, false);
            card.name = member.name + "Card";
            card.Setup(member);
            cards.Add(card);
        }
        return cards;
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
        StartCoroutine(AfterTransition(OnShowComplete));
    }

    public virtual void OnShowComplete()
    {
    }

    public virtual void Hide()
    {
        StartCoroutine(AfterTransition(OnHideComplete));
    }

    public virtual void OnHideComplete()
    {
        if (OnHidden != null)
        {
            OnHidden();
        }
    }

    private IEnumerator AfterTransition(Action onComplete)
    {
        yield return TimeScaleIndependentWaitForSeconds(TRANSITION_TIME);
        onComplete();
    }
}

/// <summary>
/// A window prefab and the type it opens for.
/// </summary>
[Serializable]
public struct WindowsStruct
{
    public WindowType WindowType;
    public UIWindow Window;
}

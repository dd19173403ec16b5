using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The party status window: a card for each active party member, and a close button.
/// </summary>
public class PartyStatusWindow : UIWindow
{
    [SerializeField] private WarriorCard warriorCardPrefab;
    [SerializeField] private Transform cardsContainer;
    [SerializeField] private Button closeButton;

    protected override void Awake()
    {
        base.Awake();
        WindowName = WindowType.PARTY_STATUS.ToString();
        AddPartyCards(warriorCardPrefab, cardsContainer);
        closeButton.onClick.AddListener(delegate { WindowManager.CloseCurrentWindow(null); });
    }
}

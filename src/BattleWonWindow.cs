using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The victory window: a card per active party member counting up its experience and level-ups,
/// and the gold earned. The party's new levels are saved; Continue returns to the map.
/// </summary>
public class BattleWonWindow : UIWindow
{
    [SerializeField] private WarriorCard warriorCardPrefab;
    [SerializeField] private Transform cardsContainer;
    [SerializeField] private GoldGroup goldGroup;
    [SerializeField] private Button continueButton;

    private readonly List<WarriorCard> _cards = new List<WarriorCard>();
    private int _animationsRunning;

    protected override void Awake()
    {
        base.Awake();
        WindowName = WindowType.BATTLE_WON.ToString();
        _cards.AddRange(AddPartyCards(warriorCardPrefab, cardsContainer));
        // The cards have written the battle's levels and experience into the party.
        GameModel.PartyModel.PersistPartyStatuses();
    }

    public override void Show()
    {
        base.Show();
        SystemModel.AudioManager.PlaySoundEffect(UserInterfaceSFX.GetUserInterfaceSoundEffect(UserInterfaceSoundEffectEnum.UI_BATTLE_WON.ToString()));
    }

    public override void OnShowComplete()
    {
        base.OnShowComplete();
        _animationsRunning = _cards.Count + 1;
        goldGroup.InitialiseGoldAnimation(OnAnimationComplete);
        foreach (WarriorCard card in _cards)
        {
            card.InitialiseExperienceAnimation(OnAnimationComplete);
        }
    }

    private void OnAnimationComplete()
    {
        _animationsRunning--;
        if (_animationsRunning == 0)
        {
            continueButton.onClick.AddListener(OnContinueClicked);
        }
    }

    private void OnContinueClicked()
    {
        continueButton.onClick.RemoveAllListeners();
        WindowManager.CloseCurrentWindow(delegate
        {
            SystemModel.LoadingScreen.Load(new MapLoadingProfile("won"));
        });
    }
}

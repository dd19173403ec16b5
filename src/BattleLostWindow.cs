/*
 * Runs the defeat screen, which offers a gold-priced revive, a retry or a surrender. The buttons
 * are wired only once the show animation finishes. Any click first strips every listener so only
 * one choice can be taken, then records that choice in _selectedOption. The chosen action runs
 * only in OnHideComplete, after the window has closed. A revive spends the gold at once, then
 * Update counts the displayed gold down over several frames and closes the window once the display
 * reaches the new balance.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BattleLostWindow : UIWindow {
	/// <summary>Result of user interaction on this window.</summary>
	private enum UserOption {
		REVIVE,
		RETRY,
		SURRENDER
	}

	[SerializeField] private Button  reviveButton;
	[SerializeField] private Button	 retryButton;
	[SerializeField] private Button	 surrenderButton;
	[SerializeField] private Text	 bannerText;
	[SerializeField] private Text	 reviveText;
	[SerializeField] private Text	 retryText;
	[SerializeField] private Text	 surrenderText;
	[SerializeField] private Text	 goldText;

	private bool 		_shouldAnimateGoldText;
	private UserOption 	_selectedOption;
	private int			_goldDecrement = 2;

	public override void Show() {
		base.Show();
		SystemModel.AudioManager.PlaySoundEffect(UserInterfaceSFX.GetUserInterfaceSoundEffect(UserInterfaceSoundEffectEnum.UI_BATTLE_LOST.ToString()));
	}

	public override void OnShowComplete() {
		base.OnShowComplete();
		Enable();
	}

	/// <summary>
	/// Acting only after the hide finishes means the next scene or battle starts once this window
	/// is fully gone.
	/// </summary>
	public override void OnHideComplete() {
		base.OnHideComplete();
		switch (_selectedOption) {
		case UserOption.REVIVE:
			HandleRevive();
			break;
		case UserOption.RETRY:
			HandleRetry();
			break;
		case UserOption.SURRENDER:
			HandleSurrender();
			break;
		}
	}
	
	protected override void Awake() {
		base.Awake();
		WindowName = WindowType.BATTLE_LOST.ToString();
		bannerText.text = LocalizationManager.GetText("ui-defeat");
		reviveText.text = string.Format("{0} {1}", LocalizationManager.GetText("ui-revive"), BattleModel.GoldToRevive);
		retryText.text = LocalizationManager.GetText("ui-restart");
		surrenderText.text = LocalizationManager.GetText("ui-give-up");
		// The surrender button is hidden during the tutorial battle.
		surrenderButton.gameObject.SetActive(BattleModel.BattleId != GameModel.TutorialLevelId);
		goldText.text = GameModel.CurrencyModel.Gold.ToString();
		// This only greys out the button; Enable separately skips the revive listener, so a player
		// without enough gold cannot revive.
		if (BattleModel.GoldToRevive > GameModel.CurrencyModel.Gold) {
			reviveButton.interactable = false;
		}
	}

	protected override void Update() {
		base.Update();
		if (_shouldAnimateGoldText) {
			AnimateGold();
		}
	}
	
	/// <summary>
	/// Runs once per frame while the flag is set. The step size doubles each frame, so with 100
	/// shown and a real balance of 50 the display goes 98, 94, 86, 70, 38. The next frame finds 38
	/// is not above 50, snaps the text to 50 and closes the window. This works because goldText
	/// only ever holds an integer string.
	/// </summary>
	private void AnimateGold() {
		var currentAmount = int.Parse(goldText.text);
		if (currentAmount > GameModel.CurrencyModel.Gold) {
			goldText.text = (currentAmount - _goldDecrement).ToString();
			_goldDecrement += _goldDecrement;
		} else {
			_shouldAnimateGoldText = false;
			goldText.text = GameModel.CurrencyModel.Gold.ToString();
			WindowManager.CloseCurrentWindow(null);
		}
	}
	
	/// <summary>
	/// Gold is deducted before the animation starts, so AnimateGold counts down from the old text
	/// toward the already lowered balance.
	/// </summary>
	private void OnReviveClickedCallback() {
		Disable();
		_selectedOption = UserOption.REVIVE;
		GameModel.CurrencyModel.DecrementGold(BattleModel.GoldToRevive, "revive");
		AppEvents.FireDialogEvent(gameObject.name, "revive", BattleModel.GoldToRevive.ToString());
		_shouldAnimateGoldText = true;
	}

	private void OnRetryClickedCallback() {
		Disable();
		_selectedOption = UserOption.RETRY;
		WindowManager.CloseCurrentWindow(null);
	}

	private void OnSurrenderClickedCallback() {
		Disable();
		_selectedOption = UserOption.SURRENDER;
		WindowManager.CloseCurrentWindow(null);
	}

	private void HandleRevive() {
		BattleModel.ResetWarriors();
		SystemModel.LoadingScreen.Load(new WaveLoadingProfile(BattleModel.CurrentWave, true), true);
	}

	private void HandleRetry() {
		SystemModel.EventManager.TriggerEvent(new StartBattleEvent(BattleModel.BattleId, BattleModel.NodeId, "retry", false));
	}

	private void HandleSurrender() {
		SystemModel.LoadingScreen.Load(new MapLoadingProfile("quit"), true);
	}
	
	private void Enable() {
		if (GameModel.CurrencyModel.Gold >= BattleModel.GoldToRevive) {
			reviveButton.onClick.AddListener(OnReviveClickedCallback);	
		}
		retryButton.onClick.AddListener(OnRetryClickedCallback);
		surrenderButton.onClick.AddListener(OnSurrenderClickedCallback);
	}

	/// <summary>
	/// Clearing all three buttons after any click stops a second choice from overwriting
	/// _selectedOption before the window hides.
	/// </summary>
	private void Disable() {
		reviveButton.onClick.RemoveAllListeners();
		surrenderButton.onClick.RemoveAllListeners();
		retryButton.onClick.RemoveAllListeners();
	}
}

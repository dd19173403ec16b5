/*
 * Runs a battle scene from setup to the end of the battle. Start waits for the loading screen, and
 * if SetupBattle has not yet run, it loads the assets itself before calling SetupBattle and then
 * StartBattle. SetupBattle builds the grid, the UI and the controllers, then registers this object
 * for the events HandleEvent dispatches. Turns move between StartTurn, BeginPlayerTurn or
 * BeginEnemyTurn, and OnAnimationsComplete, using the shared flags _playerTurn, _turnActive and
 * _battleOver. CheckBattleEnd, StopTurn and EndWave finish the wave or the battle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets up the battle scene for the current wave, starts it and runs its turns: the player's turn
/// lasts until the moves or the time run out, then each able enemy acts.
/// </summary>
public class BattleEngine : MonoBehaviour, IEventListener
{
    /// <summary>
    /// The length of the player's turn, passed to the UI view's timer in SetupBattle.
    /// </summary>
    private const float TURN_TIME = 20f;

    /// <summary>
    /// SetupBattle registers this object for every type in this array, and OnDestroy removes it
    /// from the same list. A type added here also needs a branch in HandleEvent.
    /// AttackBreakableEvent is left out because its own listener handles it.
    /// </summary>
    private static readonly Type[] BATTLE_EVENTS = { typeof(PlayerTouchedEvent), typeof(BattleUIEvent), typeof(MoveWarriorEvent), typeof(AttackWarriorEvent),
        typeof(BreakableRemovedEvent), typeof(WarriorDefeatedEvent), typeof(CombatEvent), typeof(BattleLoggerEvent) };

    [SerializeField] private BattleView battleView;
    [SerializeField] private GridView gridView;
    [SerializeField] private BattleUIView battleUIPrefab;
    [SerializeField] private BattleSFX battleSfx;
    /// <summary>
    /// Used only when a directly loaded scene has no BattleId, as the manifest to load first.
    /// </summary>
    [SerializeField] private string testBattleId;

    private BattleUIView _battleUIView;
    private EnemyController _enemyController;
    private CombatController _combatController;
    private CombatAnimationController _animationController;
    private StatusEffectController _statusEffectController;
    private AttackBreakableEventListener _attackBreakableListener;
    /// <summary>
    /// Set as soon as SetupBattle starts, so the SetUpWithoutProfile coroutine knows not to load
    /// and set up a second time.
    /// </summary>
    private bool _setUp;
    private bool _playerTurn;
    /// <summary>
    /// False while the turn banner animates and after the battle stops. IsPlayerTurn needs it, so
    /// touches and the timer are ignored during those times.
    /// </summary>
    private bool _turnActive;
    /// <summary>
    /// Set once by StopTurn and never cleared here. After it is set, CheckBattleEnd always reports
    /// the end, so no turn can start again.
    /// </summary>
    private bool _battleOver;

    public bool IsPlayerTurn { get { return _playerTurn && _turnActive; } }

    /// <summary>
    /// Must run before StartBattle, because StartTurn uses _battleUIView. It needs
    /// BattleResources.dungeonPrefab to be loaded already. The UI view is created before the
    /// controllers because they take it as an argument.
    /// </summary>
    public void SetupBattle()
    {
        _setUp = true;
        GameModel.UpdateGameState(GameState.IN_BATTLE);
        BattleModel.GridController = new GridController();
        BattleModel.BattleEnvironmentView = BattleModel.BattleResources.dungeonPrefab.GetComponent<BattleEnvironmentView>();
        battleView.Initialise();
        gridView.Setup();

        _battleUIView = Instantiate(battleUIPrefab);
        // The view is parented to the scene object named Canvas, not to this object, which is why
        // OnDestroy destroys it separately.
        _battleUIView.transform.SetParent(GameObject.Find("Canvas").transform, false);
        _battleUIView.Init(TURN_TIME);

        _enemyController = new EnemyController(gridView);
        _animationController = new CombatAnimationController(this, _battleUIView, OnAnimationsComplete);
        _combatController = new CombatController(_battleUIView, _animationController);
        _statusEffectController = new StatusEffectController(_battleUIView, _animationController);
        BuffDragHandler.Init(_battleUIView, gridView, _animationController, _statusEffectController, battleSfx);

        _attackBreakableListener = new AttackBreakableEventListener(_combatController);
        SystemModel.EventManager.AddListener(typeof(AttackBreakableEvent).ToString(), _attackBreakableListener);
        foreach (Type eventType in BATTLE_EVENTS)
            SystemModel.EventManager.AddListener(eventType.ToString(), this);
    }

    public void StartBattle()
    {
        SystemModel.EventManager.TriggerEvent(new SwitchPresetEvent(MusicPreset.LEVEL_BATTLE));
        bool playerFirst;
        // An explicit Player or Enemy setting decides who moves first. Any other value is a coin
        // flip: Random.value lies in [0, 1], so the player starts about half the time.
        switch (BattleModel.GetCurrentWaveData().initialTurn)
        {
            case InitialTurn.Player: playerFirst = true; break;
            case InitialTurn.Enemy: playerFirst = false; break;
            default: playerFirst = UnityEngine.Random.value < 0.5f; break;
        }
        StartTurn(playerFirst);
    }

    /// <summary>
    /// Dispatches on the event's runtime type. A CombatEvent other than PLAY_ANIMS falls through
    /// unhandled. The result is true for every event.
    /// </summary>
    public bool HandleEvent(IEvent evt)
    {
        if (evt is PlayerTouchedEvent touched) SelectWarrior(touched.Warrior);
        else if (evt is BattleUIEvent uiEvent) HandleUIEvent(uiEvent);
        else if (evt is MoveWarriorEvent move) _combatController.ProcessMove(move.Warrior, move.TargetPosition);
        else if (evt is AttackWarriorEvent attack) _combatController.ProcessAttack(attack.Attacker, attack.TargetPosition);
        else if (evt is BreakableRemovedEvent removed) _combatController.RemoveBreakable(removed.Breakable);
        else if (evt is WarriorDefeatedEvent defeated) _combatController.ProcessDefeat(defeated.Attacker, defeated.Defeated);
        else if (evt is CombatEvent combat && combat.Type == CombatEventEnum.PLAY_ANIMS) _animationController.PlayAnimations(true);
        else if (evt is BattleLoggerEvent log) _battleUIView.Log(log.Message);
        return true;
    }

    private void Start()
    {
        StartCoroutine(SetUpWithoutProfile());
    }

    /// <summary>
    /// A Battle scene loaded directly (the boot test mode, the console) has no loading profile to
    /// set it up, so once the loading screen is gone it loads what it needs itself.
    /// </summary>
    private IEnumerator SetUpWithoutProfile()
    {
        // Polls once per frame until the loading screen's Canvas is disabled.
        while (SystemModel.LoadingScreen.GetComponent<Canvas>().enabled)
            yield return null;
        // SetupBattle already ran while the scene was loading, so there is nothing left to do.
        if (_setUp)
            yield break;
        LoadingScreen loadingScreen = SystemModel.LoadingScreen;
        // The loads are nested callbacks, so they run in order: dungeon, then warriors, then
        // player stats, setup and the first turn.
        Action loadWarriors = delegate
        {
            new DungeonResourceLoader(BattleModel.BattleEnvironment).LoadAsset(delegate
            {
                new WarriorResourceLoader(BattleLoadingProfile.RequiredWarriors()).LoadAsset(delegate
                {
                    BattleModel.CreatePlayerStats();
                    SetupBattle();
                    StartBattle();
                }, loadingScreen);
            }, loadingScreen);
        };
        // With no BattleId, the manifest for testBattleId is loaded first, and loadWarriors runs
        // as its callback.
        if (BattleModel.BattleId == null)
            new ManifestResourceLoader(testBattleId, string.Empty).LoadAsset(loadWarriors, loadingScreen);
        else
            loadWarriors();
    }

    private void Update()
    {
        // The null check covers the frames before SetupBattle runs. The timer ticks only while the
        // player's turn is active.
        if (_battleUIView != null && IsPlayerTurn)
            _battleUIView.Timer.UpdateTimer();
    }

    private void OnDestroy()
    {
        foreach (Type eventType in BATTLE_EVENTS)
            SystemModel.EventManager.RemoveListener(eventType.ToString(), this);
        SystemModel.EventManager.RemoveListener(typeof(AttackBreakableEvent).ToString(), _attackBreakableListener);
        if (_battleUIView != null)
            Destroy(_battleUIView.gameObject);
    }

    private void StartTurn(bool playerTurn)
    {
        // _turnActive stays false until the banner's callback runs, so input and
        // OnAnimationsComplete are ignored while the banner is showing.
        _playerTurn = playerTurn;
        _turnActive = false;
        // Buffs can be dragged only on the player's turn.
        _battleUIView.SetBuffsEnabled(playerTurn);
        string turnKey = playerTurn ? "battle_text_player_turn" : "battle_text_enemy_turn";
        _battleUIView.ShowTurn(LocalizationManager.GetText(turnKey), delegate
        {
            _turnActive = true;
            if (playerTurn)
                BeginPlayerTurn();
            else
                BeginEnemyTurn();
        });
    }

    private void BeginPlayerTurn()
    {
        // The move count is the number of able players. For example, with three players where one
        // has 0 health and one has ActionsDisabled, the count is 1.
        BattleModel.PlayerMovesRemaining = 0;
        foreach (WarriorView player in BattleModel.Players)
        {
            if (player.Stats.Health > 0 && !player.Stats.ActionsDisabled)
                BattleModel.PlayerMovesRemaining++;
        }
        _battleUIView.ShowMovesRemaining(BattleModel.PlayerMovesRemaining);
        // When the timer runs out it calls OnTimeUp, which ends the turn even if moves remain.
        _battleUIView.Timer.StartTimer(OnTimeUp);
    }

    private void BeginEnemyTurn()
    {
        List<WarriorView> activeEnemies = new List<WarriorView>();
        foreach (WarriorView enemy in BattleModel.Enemies)
        {
            if (enemy.Stats.Health > 0 && !enemy.Stats.ActionsDisabled)
                activeEnemies.Add(enemy);
        }
        // Only enemies with health above 0 and without ActionsDisabled take part.
        _enemyController.ProcessEnemyTurns(activeEnemies);
        // HandleEvent turns PLAY_ANIMS into PlayAnimations(true). Its completion then comes back
        // through OnAnimationsComplete, which hands the turn to the player.
        if (activeEnemies.Count > 0)
            SystemModel.EventManager.TriggerEvent(new CombatEvent(CombatEventEnum.PLAY_ANIMS));
    }

    private void OnTimeUp()
    {
        // BuffDragHandler is told before the turn ends and the selection is cleared.
        BuffDragHandler.OnTimeUp();
        EndPlayerTurn();
    }

    private void EndPlayerTurn()
    {
        _battleUIView.Timer.StopTimer();
        DeselectWarrior();
        // Status effects on the party are applied at the end of the party's turn. The end check
        // comes after them because they can change health.
        _statusEffectController.ProcessTurn(BattleModel.Players);
        if (!CheckBattleEnd())
            StartTurn(false);
    }

    private void SelectWarrior(WarriorView warrior)
    {
        // Ignored outside an active player turn, and for tiles that are not players, defeated
        // warriors or disabled warriors.
        if (!IsPlayerTurn || warrior.TileType != TileTypeEnum.Player || warrior.Stats.Health <= 0 || warrior.Stats.ActionsDisabled)
            return;
        // Clears the previous warrior's highlights before the new warrior's highlights are drawn.
        DeselectWarrior();
        BattleModel.CurrentSelectedWarrior = warrior;
        BattleUtils.ShowSelectedAnimation(warrior);
        _battleUIView.ToggleStatusIndicators(true, new List<WarriorView> { warrior });

        GridPos bounds = BattleModel.GridController.GridBounds;
        int moveRange = warrior.Stats.MovementRange;
        // The walk area is a sub-section of the grid clipped to GridBounds.
        // CalculateTilesFromSubSection then picks the walkable tiles within moveRange of the
        // warrior.
        GridSubSection walkArea = GridUtils.CalculateGridArea(warrior.CurrentGridPos, GridUtils.CalculateBreadth(moveRange), moveRange, bounds);
        gridView.floorContainerView.HighlightWalkableTiles(BattleModel.GridController.CalculateTilesFromSubSection(walkArea, warrior.CurrentGridPos, moveRange));

        int attackRange = warrior.Stats.AttackRange;
        // The attack area is highlighted as the whole sub-section, with no tile filtering.
        gridView.floorContainerView.HighlightAttackableTiles(GridUtils.CalculateGridArea(warrior.CurrentGridPos, GridUtils.CalculateBreadth(attackRange), attackRange, bounds));
        if (warrior.Stats.Mana > 0)
            BattleUtils.HighlightAoeTiles(warrior, gridView, true);

        SystemModel.EventManager.TriggerEvent(new TutorialProgressEvent(TutorialProgressType.SELECT_WARRIOR, warrior.Stats.WarriorName));
    }

    private void DeselectWarrior()
    {
        gridView.floorContainerView.ResetHighlights();
        BattleUtils.RemoveSelectedAnimation(BattleModel.CurrentSelectedWarrior);
        BattleModel.CurrentSelectedWarrior = null;
    }

    private void HandleUIEvent(BattleUIEvent uiEvent)
    {
        switch (uiEvent.Type)
        {
            case BattleUIEventEnum.HIDE_WARRIOR_STATUS_BAR:
                _battleUIView.ToggleStatusIndicators(false, null);
                break;
            case BattleUIEventEnum.REDUCE_MOVE_PIECES:
                // Clamped so that extra events never push the count below 0. Reaching 0 is what
                // lets OnAnimationsComplete end the player's turn.
                BattleModel.PlayerMovesRemaining = Mathf.Max(BattleModel.PlayerMovesRemaining - 1, 0);
                _battleUIView.ShowMovesRemaining(BattleModel.PlayerMovesRemaining);
                break;
        }
    }

    /// <summary>
    /// After an action's animations: the wave or the battle may be over; otherwise the turn passes
    /// when the player has no moves left, and the enemies' turn always hands back to the player.
    /// </summary>
    private void OnAnimationsComplete(bool endsAction)
    {
        // The end check runs first, so a finished wave or battle stops turn passing. A player with
        // moves left simply keeps playing.
        if (CheckBattleEnd() || !endsAction || !_turnActive)
            return;
        if (_playerTurn && BattleModel.PlayerMovesRemaining == 0)
        {
            EndPlayerTurn();
        }
        else if (!_playerTurn)
        {
            // Enemy status effects are applied before the end check, for the same reason as on the
            // player's side.
            _statusEffectController.ProcessTurn(BattleModel.Enemies);
            if (!CheckBattleEnd())
                StartTurn(true);
        }
    }

    /// <summary>
    /// All enemies down ends the wave; all the party down loses the battle.
    /// </summary>
    private bool CheckBattleEnd()
    {
        // Once the battle is over, every caller sees true and does not pass the turn.
        if (_battleOver)
            return true;
        bool enemiesLeft = BattleModel.Enemies.Exists(enemy => enemy.Stats.Health > 0);
        bool playersLeft = BattleModel.Players.Exists(player => player.Stats.Health > 0);
        if (enemiesLeft && playersLeft)
            return false;
        // When both sides are down, enemiesLeft is false, so the wave ends rather than the battle
        // being lost.
        if (!enemiesLeft)
        {
            EndWave();
        }
        else
        {
            StopTurn();
            // The gold needed to revive is computed before the lost window opens, so the window
            // can read it from BattleModel.
            BattleModel.GoldToRevive = BattleUtils.CalculateGoldToRevive();
            SystemModel.WindowManager.OpenWindow(WindowType.BATTLE_LOST);
        }
        return true;
    }

    /// <summary>
    /// Ends the turn for good: no timer, no selection. False when the battle was already over.
    /// </summary>
    private bool StopTurn()
    {
        // The guard makes this run at most once. Its result lets EndWave continue only on that
        // first call.
        if (_battleOver)
            return false;
        _battleOver = true;
        _turnActive = false;
        _battleUIView.Timer.StopTimer();
        DeselectWarrior();
        return true;
    }

    /// <summary>
    /// The end of a wave, once: the battle's turn stops, then its ON_WAVE_END triggers for the next
    /// wave number run, then the next wave, or, after the last, the battle won. The console's
    /// SkipWave runs it too.
    /// </summary>
    public static void EndWave()
    {
        // EndWave is static, so it finds the engine in the scene. If no engine is found, it skips
        // the once-only guard and carries on.
        BattleEngine engine = FindObjectOfType<BattleEngine>();
        if (engine != null && !engine.StopTurn())
            return;
        WaveTrigger trigger = new WaveTrigger();
        trigger.battleId = BattleModel.BattleId;
        // The trigger's wave number is CurrentWave + 1, read before IncrementWave runs.
        trigger.wave = BattleModel.CurrentWave + 1;
        System.Action action = delegate
        {
            BattleModel.IncrementWave();
            // The battle is won when IncrementWave brings CurrentWave to TotalWaves. Otherwise the
            // loading profile gets CurrentWave + 1. For example, with three waves, the won window
            // opens when the count reaches 3.
            if (BattleModel.CurrentWave == BattleModel.TotalWaves)
            {
                BattleUtils.CalculateTotalWarriorExperience();
                SystemModel.WindowManager.OpenWindow(WindowType.BATTLE_WON);
                GameModel.SetNodeCompleted(BattleModel.NodeId);
            }
            else
            {
                SystemModel.LoadingScreen.Load(new WaveLoadingProfile(BattleModel.CurrentWave + 1, false), true);
            }
        };
        // The action, which moves to the next wave or wins the battle, is handed to
        // TriggerSystem.CheckTrigger rather than called here.
        TriggerSystem.CheckTrigger(trigger, TriggerType.ON_WAVE_END, action);
    }
}

/*
 * Event classes sent through SystemModel.EventManager. Each one names itself with
 * GetType().ToString(), the same string BattleEngine uses as a key when it registers listeners
 * with typeof(...).ToString(). GetData returns a new empty object, so listeners cast the event and
 * read its properties, as BattleEngine.HandleEvent does. Every property is set once in the
 * constructor and has a private setter.
 */
using System;

/// <summary>
/// A line for the battle log.
/// </summary>
public class BattleLoggerEvent : IEvent
{
    public BattleLoggerEvent(string message) { Message = message; }
    public string Message { get; private set; }
    public string GetName() { return GetType().ToString(); }
    public object GetData() { return new object(); }
}

/// <summary>
/// BattleEngine passes both warriors to CombatController.ProcessDefeat.
/// </summary>
public class WarriorDefeatedEvent : IEvent
{
    public WarriorDefeatedEvent(WarriorView attacker, WarriorView defeated)
    {
        Attacker = attacker;
        Defeated = defeated;
    }
    public WarriorView Attacker { get; private set; }
    public WarriorView Defeated { get; private set; }
    public string GetName() { return GetType().ToString(); }
    public object GetData() { return new object(); }
}

/// <summary>
/// BattleEngine acts only on HIDE_WARRIOR_STATUS_BAR and REDUCE_MOVE_PIECES, and never reads Data.
/// </summary>
public class BattleUIEvent : IEvent
{
    /// <summary>
    /// Data defaults to null for events that carry no payload.
    /// </summary>
    public BattleUIEvent(BattleUIEventEnum type, object data = null)
    {
        Type = type;
        Data = data;
    }
    public BattleUIEventEnum Type { get; private set; }
    public object Data { get; private set; }
    public string GetName() { return GetType().ToString(); }
    public object GetData() { return new object(); }
}

/// <summary>
/// BattleEngine passes this event to CombatController.ProcessMove, with the target as a grid
/// position.
/// </summary>
public class MoveWarriorEvent : IEvent
{
    public MoveWarriorEvent(WarriorView warrior, GridPos targetPosition)
    {
        Warrior = warrior;
        TargetPosition = targetPosition;
    }
    public WarriorView Warrior { get; private set; }
    public GridPos TargetPosition { get; private set; }
    public string GetName() { return GetType().ToString(); }
    public object GetData() { return new object(); }
}

/// <summary>
/// Handled by BattleEngine through CombatController.ProcessAttack.
/// </summary>
public class AttackWarriorEvent : IEvent
{
    public AttackWarriorEvent(WarriorView attacker, GridPos targetPosition)
    {
        Attacker = attacker;
        TargetPosition = targetPosition;
    }
    public WarriorView Attacker { get; private set; }
    public GridPos TargetPosition { get; private set; }
    public string GetName() { return GetType().ToString(); }
    public object GetData() { return new object(); }
}

/// <summary>
/// Unlike AttackWarriorEvent, this event goes to the AttackBreakableEventListener that SetupBattle
/// registers, not to BattleEngine.
/// </summary>
public class AttackBreakableEvent : IEvent
{
    public AttackBreakableEvent(WarriorView attacker, GridPos targetPosition)
    {
        Attacker = attacker;
        TargetPosition = targetPosition;
    }
    public WarriorView Attacker { get; private set; }
    public GridPos TargetPosition { get; private set; }
    public string GetName() { return GetType().ToString(); }
    public object GetData() { return new object(); }
}

/// <summary>
/// BattleEngine acts only on PLAY_ANIMS, which BeginEnemyTurn fires once any enemy is able to act.
/// </summary>
public class CombatEvent : IEvent
{
    public CombatEvent(CombatEventEnum type, object data = null)
    {
        Type = type;
        Data = data;
    }
    public CombatEventEnum Type { get; private set; }
    public object Data { get; private set; }
    public string GetName() { return GetType().ToString(); }
    public object GetData() { return new object(); }
}

/// <summary>
/// BattleEngine uses this event to select a warrior, but SelectWarrior ignores it outside an active
/// player turn.
/// </summary>
public class PlayerTouchedEvent : IEvent
{
    public PlayerTouchedEvent(WarriorView warrior) { Warrior = warrior; }
    public WarriorView Warrior { get; private set; }
    public string GetName() { return GetType().ToString(); }
    public object GetData() { return new object(); }
}

/// <summary>
/// BattleEngine passes this event to CombatController.RemoveBreakable.
/// </summary>
public class BreakableRemovedEvent : IEvent
{
    public BreakableRemovedEvent(BreakableTileView breakable) { Breakable = breakable; }
    public BreakableTileView Breakable { get; private set; }
    public string GetName() { return GetType().ToString(); }
    public object GetData() { return new object(); }
}

public class StartBattleEvent : IEvent
{
    public StartBattleEvent(string battleId, string nodeId, string battleStatus, bool fadeIn)
    {
        BattleId = battleId;
        NodeId = nodeId;
        BattleStatus = battleStatus;
        FadeIn = fadeIn;
    }
    public string BattleId { get; private set; }
    public string NodeId { get; private set; }
    public string BattleStatus { get; private set; }
    public bool FadeIn { get; private set; }
    public string GetName() { return GetType().ToString(); }
    public object GetData() { return new object(); }
}

/// <summary>
/// Carries a callback alongside the conversation id.
/// </summary>
public class StartConversationEvent : IEvent
{
    public StartConversationEvent(string conversationId, Action onComplete)
    {
        ConversationId = conversationId;
        OnComplete = onComplete;
    }
    public string ConversationId { get; private set; }
    public Action OnComplete { get; private set; }
    public string GetName() { return GetType().ToString(); }
    public object GetData() { return new object(); }
}

public class ShowTutorialEvent : IEvent
{
    public ShowTutorialEvent(string tutorialIdentifier) { TutorialIdentifier = tutorialIdentifier; }
    public string TutorialIdentifier { get; private set; }
    public string GetName() { return GetType().ToString(); }
    public object GetData() { return new object(); }
}

public class TutorialProgressEvent : IEvent
{
    /// <summary>
    /// progressValue defaults to empty. SelectWarrior passes the warrior's name and
    /// RemoveAndRepositionBuffs passes the buff's name.
    /// </summary>
    public TutorialProgressEvent(TutorialProgressType tutorialProgressType, string progressValue = "")
    {
        TutorialProgressType = tutorialProgressType;
        ProgressValue = progressValue;
    }
    public TutorialProgressType TutorialProgressType { get; private set; }
    public string ProgressValue { get; private set; }
    public string GetName() { return GetType().ToString(); }
    public object GetData() { return new object(); }
}

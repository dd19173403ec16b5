/// <summary>
/// The kinds of thing a grid cell or highlight can hold.
/// </summary>
public enum TileTypeEnum { Floor, Wall, Trap, Breakable, PickUp, Player, Enemy, WalkableHighlight, TargetHighlight, AOEHighlight }

/// <summary>
/// The grid layers GridController keeps, one matrix each.
/// </summary>
public enum MatrixType { WARRIOR_MATRIX, WALL_MATRIX, TRAP_MATRIX, BREAKABLE_MATRIX }

/// <summary>
/// Only horizontal facing exists; vertical moves and attacks keep the last facing.
/// </summary>
public enum WarriorDirection { EAST, WEST }

public enum InitialTurn { Random, Player, Enemy }

/// <summary>
/// Strike uses Regular, Critical and Blocked, and a blocked critical shows as Blocked.
/// </summary>
public enum TextAnimType { Regular, Critical, Blocked, Restored }

public enum StatusEffect { FROZEN, POISONED }

/// <summary>
/// CombatController.Footprint sizes warriors by this: Basic one tile, Wolf two wide, WolfBoss three
/// wide by two tall.
/// </summary>
public enum EnemyHandler { Basic, Wolf, WolfBoss }

/// <summary>
/// Buff names without their "Buff" suffix, for the console's AddBuff.
/// </summary>
public enum CheatBuff { Health, Mana, Atk, Def, Move, Poison, Freeze, Bomb, Invincible }

public enum FloorTileEffect { None }

public enum PickUp { None }

public enum BattleEnvironmentBorderType { Top, Left, Right, Bottom }

public enum GameState { BOOT, META_MAP, IN_BATTLE }

public enum WindowType { SETTINGS, PARTY_STATUS, RATE_APP, BATTLE_WON, BATTLE_LOST }

public enum MusicPreset { MAP, LEVEL_BATTLE, LEVEL_WAVE1, LEVEL_WAVE2, LEVEL_WAVE3, LEVEL_WAVE4, LEVEL_WAVE5, LEVEL_WAVE6, LEVEL_WAVE7 }

public enum AnalyticEnum { LOAD_STARTED, LOAD_PROGRESS, LOAD_COMPLETED, AREA_VISITED, BATTLE_STARTED, WAVE_STARTED, WAVE_COMPLETED, SEQUENCE, CURRENCY, DIALOG }

public enum AssetQuality { HDx2, HDx3, HDx4 }

public enum TriggerType { ON_WAVE_START, ON_WAVE_END, ON_RETURN_TO_MAP }

public enum TutorialPointer { TAP, DRAG }

public enum PointerTargetType { WARRIOR, TILE, BUFF }

/// <summary>
/// CombatController reports moves with the cell as "x,y" text and attacks with the target's name.
/// </summary>
public enum TutorialProgressType { SELECT_WARRIOR, MOVE_WARRIOR, ATTACK, USE_BUFF }

public enum UserInterfaceSoundEffectEnum { UI_CLICK, UI_BATTLE_WON, UI_BATTLE_LOST }

/// <summary>
/// CombatAnimationController plays ATTACK for Spine animations whose name starts with "attack", HIT
/// for other Spine animations, and KO for defeats.
/// </summary>
public enum SpineSoundEffectEnum { ATTACK, HIT, KO }

/// <summary>
/// CustomLog prints the name in brackets before the message, as in [BATTLE].
/// </summary>
public enum CustomLogType { BATTLE }

public enum BattleUIEventEnum { HIDE_WARRIOR_STATUS_BAR, REDUCE_MOVE_PIECES }

public enum CombatEventEnum { PLAY_ANIMS }

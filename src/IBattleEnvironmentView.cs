using UnityEngine;

/// <summary>
/// The dungeon's tiles, decoration and camera tint.
/// </summary>
public interface IBattleEnvironmentView
{
    BattleTiles Tiles { get; }
    BattleDecorationView Decoration { get; }
    Color CameraTint { get; }
}

using System.Collections.Generic;

/// <summary>
/// Puts status effects on warriors and counts them down by turns.
/// </summary>
public class StatusEffectController
{
    private readonly BattleUIView _battleUIView;

    public StatusEffectController(BattleUIView battleUIView)
    {
        _battleUIView = battleUIView;
    }

    public void ApplyStatusEffect(StatusEffectValues values, WarriorView target)
    {
        target.Stats.StatusEffects.Add(values);
    }

    /// <summary>
    /// At the start of a side's turn.
    /// </summary>
    public void ProcessTurn(List<WarriorView> warriors)
    {
    }
}

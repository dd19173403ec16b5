/// <summary>
/// Puts status effects on warriors.
/// </summary>
public class StatusEffectController
{
    public void ApplyStatusEffect(StatusEffectValues values, WarriorView target)
    {
        target.Stats.StatusEffects.Add(values);
    }
}

using System.Collections.Generic;

/// <summary>
/// The buffs on the battle's buff bar.
/// </summary>
public class BattleBuffs
{
    public List<DraggableBuff> BuffInstances = new List<DraggableBuff>();
}

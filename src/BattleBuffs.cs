using System.Collections.Generic;

/// <summary>
/// The buffs on the battle's buff bar, and their names, which carry them into the next wave. The
/// names are null until the battle's first wave has been given its unlocked buffs.
/// </summary>
public class BattleBuffs
{
    public List<DraggableBuff> BuffInstances = new List<DraggableBuff>();
    public List<string> BuffNames;
}

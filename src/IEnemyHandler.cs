using System.Collections.Generic;

/// <summary>
/// Decides what one enemy does on the enemies' turn.
/// </summary>
public interface IEnemyHandler
{
    void Init(WarriorView warrior, GridView gridView);
    void PerformAction(List<WarriorView> players);
}

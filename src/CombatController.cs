/// <summary>
/// Carries out attacks on the grid.
/// </summary>
public class CombatController
{
    public void ProcessDestructableAttack(WarriorView attacker, BreakableTileView breakable)
    {
        breakable.PerformHit(1);
        if (breakable.Hits <= 0)
        {
            breakable.AnimateDestroy();
        }
    }
}

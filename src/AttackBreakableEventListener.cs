/// <summary>
/// Resolves an attack on a breakable tile by finding the tile at the event's target in the
/// breakable matrix and passing it, with the attacker, to the combat controller.
/// </summary>
public class AttackBreakableEventListener : IEventListener {
    private CombatController _combatController;
    public AttackBreakableEventListener(CombatController combatController) {
        _combatController = combatController;
    }
    public bool HandleEvent(IEvent evt) {
        AttackBreakableEvent attackEvent = evt as AttackBreakableEvent;
        ITileView[][] breakableMatrix = BattleModel.GridController.GetMatrixByType(MatrixType.BREAKABLE_MATRIX);
        // The matrix is indexed row first, so y picks the row and x the column.
        BreakableTileView breakableTile = breakableMatrix[attackEvent.TargetPosition.y][attackEvent.TargetPosition.x] as BreakableTileView;
        _combatController.ProcessDestructableAttack(attackEvent.Attacker, breakableTile);
        return true;
    }
}

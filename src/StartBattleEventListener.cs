/// <summary>
/// Loads the battle a StartBattleEvent names.
/// </summary>
public class StartBattleEventListener : IEventListener
{
    public bool HandleEvent(IEvent evt)
    {
        // The cast throws InvalidCastException unless only StartBattleEvent instances reach this
        // listener.
        StartBattleEvent startBattleEvent = (StartBattleEvent)evt;
        // Loading runs through the loading screen, which is passed the event's fade-in flag.
        SystemModel.LoadingScreen.Load(new BattleLoadingProfile(startBattleEvent.BattleId, startBattleEvent.NodeId, startBattleEvent.BattleStatus), startBattleEvent.FadeIn);
        return true;
    }
}

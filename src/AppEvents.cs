using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Analytics: each Fire method raises an AnalyticEvent through the EventManager.
/// </summary>
public static class AppEvents
{
    public static void FireAreaVisitedEvent(string area)
    {
        Fire(AnalyticEnum.AREA_VISITED, "area", area);
    }

    public static void FireBattleStartedEvent()
    {
        Fire(AnalyticEnum.BATTLE_STARTED, "battle", BattleModel.BattleId, "node", BattleModel.NodeId, "fight", BattleModel.FightInstanceId);
    }

    public static void FireWaveStartedEvent(string battleStatus)
    {
        Fire(AnalyticEnum.WAVE_STARTED, "battle", BattleModel.BattleId, "wave", BattleModel.CurrentWave.ToString(), "status", battleStatus);
    }

    public static void FireWaveCompletedEvent(int wave, string battleStatus)
    {
        Fire(AnalyticEnum.WAVE_COMPLETED, "battle", BattleModel.BattleId, "wave", wave.ToString(), "status", battleStatus,
            "duration", BattleModel.GetWaveDuration().ToString("F1", CultureInfo.InvariantCulture));
    }

    public static void FireSequenceEvent(string sequenceId, string stepId, bool started)
    {
        Fire(AnalyticEnum.SEQUENCE, "sequence", sequenceId, "step", stepId, "started", started.ToString());
    }

    public static void FireCurrencyEvent(string currency, int amount, int balance, string reason)
    {
        Fire(AnalyticEnum.CURRENCY, "currency", currency, "amount", amount.ToString(), "balance", balance.ToString(), "reason", reason);
    }

    public static void FireDialogEvent(string dialog, string choice, string value)
    {
        Fire(AnalyticEnum.DIALOG, "dialog", dialog, "choice", choice, "value", value);
    }

    public static void FireLoadingEvent(AnalyticEnum loadEvent, string loadId, string fromLocation, string toLocation, float startTime)
    {
        Fire(loadEvent, "load", loadId, "from", fromLocation ?? string.Empty, "to", toLocation,
            "elapsed", (UnityEngine.Time.realtimeSinceStartup - startTime).ToString("F1", CultureInfo.InvariantCulture));
    }

    private static void Fire(AnalyticEnum type, params string[] keysAndValues)
    {
        var eventParams = new Dictionary<string, string>();
        for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
        {
            eventParams[keysAndValues[i]] = keysAndValues[i + 1] ?? string.Empty;
        }
        SystemModel.EventManager.TriggerEvent(new AnalyticEvent(type, eventParams));
    }
}

/// <summary>
/// Gold balance loaded from and saved to persistent storage on every change.
/// </summary>
public class CurrencyModel
{
	public CurrencyModel()
	{
		// Throws if the stored value is missing or not a whole number.
		Gold = int.Parse(PersistanceSystem.GetValueFor("Player_Gold"));
	}

	public int Gold { get; private set; }

	public void IncrementGold(int value, string reason)
	{
		Gold += value;
		AppEvents.FireCurrencyEvent("gold", value, Gold, reason);
		PersistanceSystem.PersistData("Player_Gold", Gold.ToString());
	}

	public void DecrementGold(int value, string reason)
	{
		// Balance is clamped at zero, and the event reports what was really removed; removing 50
		// from 30 leaves 0 and reports -30.
		int before = Gold;
		Gold -= value;
		if (Gold < 0)
		{
			Gold = 0;
		}
		AppEvents.FireCurrencyEvent("gold", Gold - before, Gold, reason);
		PersistanceSystem.PersistData("Player_Gold", Gold.ToString());
	}
}

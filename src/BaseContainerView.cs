/*
 * Base view component whose Initialise caches the current wave data and tile size for subclasses.
 */
using UnityEngine;

public class BaseContainerView : MonoBehaviour
{

	protected WaveData WaveData;
	protected float TileSize;
	
	public BaseContainerView()
	{

	}

	public virtual void Initialise()
	{
		WaveData = BattleModel.GetCurrentWaveData();
		TileSize = GameModel.TileSize;
	}
}

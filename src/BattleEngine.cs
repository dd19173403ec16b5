using UnityEngine;

/// <summary>
/// Sets up the battle scene for the current wave and starts it.
/// </summary>
public class BattleEngine : MonoBehaviour
{
    public void SetupBattle()
    {
    }

    public void StartBattle()
    {
    }
}

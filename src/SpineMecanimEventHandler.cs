/*
 * Plays battle sound effects named in a comma-separated event string. SetBattleSFX must be called
 * first, and names are not trimmed after splitting.
 */
using UnityEngine;

public class SpineMecanimEventHandler : MonoBehaviour
{
    private BattleSFX _battleSfx;

    public void SetBattleSFX(BattleSFX battleSfx)
    {
        _battleSfx = battleSfx;
    }

    public void Sfx(string spineParam)
    {
        string[] splitParams = spineParam.Split(',');
        foreach (string param in splitParams)
        {
            Debug.Log(param);
            SystemModel.AudioManager.PlaySoundEffect(_battleSfx.GetSpineSfxFromName(param));
        }
    }
}

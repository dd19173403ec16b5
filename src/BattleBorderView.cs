/*
 * Holds four inspector-filled arrays of border objects, one per side of the battle area, and hands
 * back the array for a requested side; the stored array itself is returned, so callers share it.
 */
using UnityEngine;

[System.Serializable]
public class BattleBorderView
{
    [SerializeField] GameObject[] leftBorders;
    [SerializeField] GameObject[] rightBorders;
    [SerializeField] GameObject[] topBorders;
    [SerializeField] GameObject[] bottomBorders;

    public GameObject[] GetBorder(BattleEnvironmentBorderType type)
    {
        switch (type)
        {
            case BattleEnvironmentBorderType.Top:
                return topBorders;
            case BattleEnvironmentBorderType.Left:
                return leftBorders;
            case BattleEnvironmentBorderType.Right:
                return rightBorders;
            case BattleEnvironmentBorderType.Bottom:
                return bottomBorders;
            // Any enum value other than the four sides throws here instead of returning null.
            default: throw new System.NullReferenceException("No border can be found for the type: " + type);
        }
    }
}

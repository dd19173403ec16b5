/*
 * Each frame, sets this renderer's sorting order from its local y so that lower objects draw in
 * front. With depth 10, a local y of -2 gives (-3) * -10 = 30.
 */
using UnityEngine;

public class GridLayerRenderer : MonoBehaviour
{
    [SerializeField]
    private int depth = 10;

    private void Update()
    {
        GetComponent<Renderer>().sortingOrder = (int)((transform.localPosition.y - 1) * -depth);
    }
}

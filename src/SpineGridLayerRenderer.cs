/*
 * Caches the renderer in Awake, then each frame sets its sorting order from the parent's local y
 * in the same way as GridLayerRenderer, plus a fixed offset.
 */
using UnityEngine;

public class SpineGridLayerRenderer : MonoBehaviour
{
    [SerializeField]
    private int depth = 10;
    [SerializeField]
    private int offset;

    private Renderer _renderer;

    private void Awake()
    {
        _renderer = GetComponent<Renderer>();
    }

    private void Update()
    {
        _renderer.sortingOrder = (int)((transform.parent.localPosition.y - 1) * -depth) + offset;
    }
}

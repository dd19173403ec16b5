/*
 * Serializable data for a breakable tile: its sprites and a hit count, 1 by default and held to
 * 1–10 in the Inspector.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;

[Serializable]
public class BreakableTile {
    public Sprite sprite;
    public Sprite leftSprite;
    public Sprite leftSmallSprite;
    public Sprite rightSprite;
    public Sprite rightSmallSprite;
    public Sprite topSprite;
    [Range(1, 10)]
    public int hits = 1;
}

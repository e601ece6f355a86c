/*
 * Two options naming which of width and height is derived from the other.
 */
using UnityEngine;

public enum AspectScaleMethod
{
    WidthFromHeight,
    HeightFromWidth,
}

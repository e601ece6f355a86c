using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A text effect drawing an outline (effectColor, effectDistance) and a drop shadow behind it
/// (shadowEffectColor, shadowEffectDistance).
/// </summary>
public class Outshadow : Outline
{
    public Color shadowEffectColor = new Color(0f, 0f, 0f, 0.5f);
    public Vector2 shadowEffectDistance = new Vector2(1f, -1f);
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A text effect drawing an outline (effectColor) and a drop shadow behind it (shadowEffectColor).
/// </summary>
public class Outshadow : Outline
{
    public Color shadowEffectColor = new Color(0f, 0f, 0f, 0.5f);
}

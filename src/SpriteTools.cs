using UnityEngine;

/// <summary>
/// Helpers for sprites made at run time.
/// </summary>
public static class SpriteTools
{
    /// <summary>
    /// A sprite showing the whole texture, pivoted on its centre; null for no texture.
    /// </summary>
    public static Sprite SpriteFromTexture(Texture2D texture)
    {
        if (texture == null)
        {
            return null;
        }
        return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}

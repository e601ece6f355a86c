/*
 * On Start, picks a sprite for the current theme from a serialized list of asset names and assigns
 * it to a UI Image, optionally resizing the Image to the sprite's pixel size. Entry 0 is the
 * fallback and is loaded from Resources or from the asset library depending on a flag. Themed
 * entries always come from the asset library.
 */
using ParseModule;
using UnityEngine;
using UnityEngine.UI;

public class SplashThemeSwap : MonoBehaviour
{
    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAs("_signSprite")]
    private Image _actingSprite;

    [SerializeField]
    private bool _resourceLoadDefault;

    [SerializeField]
    private string _themePrefix;

    [SerializeField]
    private string[] _swapSprites;

    [SerializeField]
    private bool _resizeSprite;

    private void Start()
    {
        Sprite sprite = GetSprite();

        _actingSprite.sprite = sprite;

        if (_resizeSprite)
        {
            UpdateSpriteSize(sprite);
        }
    }

    private Sprite GetSprite()
    {
        int index = (int)ThemeMediator.Current;

        // Theme value 0, out-of-range values, empty names and missing assets all fall back to
        // entry 0.
        if (index <= 0 || index >= _swapSprites.Length || string.IsNullOrEmpty(_swapSprites[index]) || !AssetLibrary.AssetExists(_themePrefix + _swapSprites[index]))
        {
            return _resourceLoadDefault ? Resources.Load<Sprite>(_themePrefix + _swapSprites[0]) : AssetLibrary.Load<Sprite>(_themePrefix + _swapSprites[0]);
        }
        else
        {
            return AssetLibrary.Load<Sprite>(_themePrefix + _swapSprites[index]);
        }
    }


    private void UpdateSpriteSize(Sprite sprite)
    {
        RectTransform rt = _actingSprite.transform as RectTransform;
        if (rt == null)
            return;

        // Bounds in world units times pixels per unit gives the sprite's size in pixels. For
        // example, 2x1 units at 100 pixels per unit sets 200x100.
        rt.sizeDelta = sprite.bounds.size * sprite.pixelsPerUnit;
    }
}

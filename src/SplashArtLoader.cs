/*
 * On Start, sets the serialized SpriteRenderer to a background sprite chosen by the current theme.
 * The sprite is loaded from the asset library as prefix plus theme name, and as prefix plus
 * "Default" when that asset is missing. A null renderer or a null loaded sprite leaves the
 * renderer unchanged.
 */
using ParseModule;
using UnityEngine;

public class SplashArtLoader : MonoBehaviour
{
    [SerializeField]
    private string _bgPrefix;

    [SerializeField]
    private SpriteRenderer _bgSprite;

    private void Start()
    {
        if (_bgSprite == null)
        {
            return;
        }

        Sprite sprite = GetBgSprite();

        if (sprite == null)
        {
            return;
        }

        _bgSprite.sprite = sprite;
    }

    private Sprite GetBgSprite()
    {
        string name = System.Enum.GetName(typeof(ThemeMediator.Theme), ThemeMediator.Current);

        if (!AssetLibrary.AssetExists(_bgPrefix + name))
        {
            name = "Default";
        }

        return AssetLibrary.Load<Sprite>(_bgPrefix + name);
    }
}

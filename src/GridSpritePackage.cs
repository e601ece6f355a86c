/*
 * Holds one themed set of path-tile sprites, plus a particle prefab and a path sound, all assigned
 * on the component in the inspector. GetPackageSprite maps SpriteDefinitions.SpriteTypes values to
 * the matching fields. A caller can therefore receive null for two reasons: the type has no case
 * in the switch, or its field was left empty. GridSprites loads these packages from Resources by
 * number and forwards its per-id sprite, particle and sound lookups here.
 */
using UnityEngine;

public class GridSpritePackage : MonoBehaviour 
{

    public Sprite source;
    public Sprite end;
    public Sprite horizontal;
    public Sprite vertical;
    public Sprite bottomRight;
    public Sprite bottomLeft;
    public Sprite topLeft;
    public Sprite topRight;
    public Sprite blankTile;

    /// <summary>
    /// Each of these four is returned only for the progress type of the same direction in
    /// GetPackageSprite.
    /// </summary>
    public Sprite progressAbove;
    public Sprite progressBelow;
    public Sprite progressLeft;
    public Sprite progressRight;

    public Sprite startRight;
    public Sprite startLeft;
    public Sprite startUp;
    public Sprite startDown;

    public Sprite endRight;
    public Sprite endLeft;
    public Sprite endUp;
    public Sprite endDown;

    public Sprite endRightLeft;
    public Sprite endUpDown;
    public Sprite endUpRight;
    public Sprite endUpLeft;
    public Sprite endDownRight;
    public Sprite endDownLeft;

    public Sprite bridgeProgressLeft;
    public Sprite bridgeProgressRight;
    /// <summary>
    /// Returned for BridgeHorizontalComplete despite the differing spelling; renaming this public
    /// field loses the sprite assigned in the inspector unless the serialized name is kept.
    /// </summary>
    public Sprite brigeHorizontalComplete;

    public Sprite collectionItem;

    public GameObject particle;

    public AudioClip pathSound;

    /// <summary>
    /// Plain lookup with no fallback sprite: the result is exactly the field for the matched type,
    /// so an unassigned field comes back as null just like an unmatched type.
    /// </summary>
    public Sprite GetPackageSprite(SpriteDefinitions.SpriteTypes sprite)
    {
        switch (sprite)
        {
            case SpriteDefinitions.SpriteTypes.Source: return source;
            case SpriteDefinitions.SpriteTypes.End: return end;
            case SpriteDefinitions.SpriteTypes.Horizontal: return horizontal;
            case SpriteDefinitions.SpriteTypes.Vertical: return vertical;
            case SpriteDefinitions.SpriteTypes.BottomRight: return bottomRight;
            case SpriteDefinitions.SpriteTypes.BottomLeft: return bottomLeft;
            case SpriteDefinitions.SpriteTypes.TopLeft: return topLeft;
            case SpriteDefinitions.SpriteTypes.TopRight: return topRight;
            case SpriteDefinitions.SpriteTypes.BlankTile: return blankTile;

            case SpriteDefinitions.SpriteTypes.ProgressAbove: return progressAbove;
            case SpriteDefinitions.SpriteTypes.ProgressBelow: return progressBelow;
            case SpriteDefinitions.SpriteTypes.ProgressLeft: return progressLeft;
            case SpriteDefinitions.SpriteTypes.ProgressRight: return progressRight;
                
            case SpriteDefinitions.SpriteTypes.StartRight: return startRight;
            case SpriteDefinitions.SpriteTypes.StartLeft: return startLeft;
            case SpriteDefinitions.SpriteTypes.StartUp: return startUp;
            case SpriteDefinitions.SpriteTypes.StartDown: return startDown;
                
            case SpriteDefinitions.SpriteTypes.EndRight: return endRight;
            case SpriteDefinitions.SpriteTypes.EndLeft: return endLeft;               
            case SpriteDefinitions.SpriteTypes.EndUp: return endUp;
            case SpriteDefinitions.SpriteTypes.EndDown: return endDown;
                
            case SpriteDefinitions.SpriteTypes.EndRightLeft: return endRightLeft;
            case SpriteDefinitions.SpriteTypes.EndUpDown: return endUpDown;
            case SpriteDefinitions.SpriteTypes.EndUpRight: return endUpRight;
            case SpriteDefinitions.SpriteTypes.EndUpLeft: return endUpLeft;
            case SpriteDefinitions.SpriteTypes.EndDownRight: return endDownRight;
            case SpriteDefinitions.SpriteTypes.EndDownLeft: return endDownLeft;

            case SpriteDefinitions.SpriteTypes.CollectionItem: return collectionItem;

            case SpriteDefinitions.SpriteTypes.BridgeProgressLeft: return bridgeProgressLeft;
            case SpriteDefinitions.SpriteTypes.BridgeProgressRight: return bridgeProgressRight;
            case SpriteDefinitions.SpriteTypes.BridgeHorizontalComplete: return brigeHorizontalComplete;

            // Any enum value without a case above ends here and yields null rather than a
            // placeholder.
            default: return null;
        }
    }

    /// <summary>
    /// Returns the prefab reference as assigned; null if the inspector field is empty.
    /// </summary>
    public GameObject GetParticle()
    {
        return particle;
    }

    /// <summary>
    /// Returns the clip as assigned; null if the inspector field is empty.
    /// </summary>
    public AudioClip GetPathSound()
    {
        return pathSound;
    }
}

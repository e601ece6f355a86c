using UnityEngine;

using System.Collections.Generic;

using ParseModule;

public class Promotion
{
    /// <summary>
    /// The prefix to use when referring to a promotion in preview mode
    /// </summary>
    const string _PREVIEW_PREFIX = "preview_";

    /// <summary>
    /// A list of promotion asset bundles available
    /// </summary>
    static public List<string> currentPromotions;

    /// <summary>
    /// Do we need to initialize this (each app session) before trying to use it
    /// </summary>
    static bool _init = false;

    /// <summary>
    /// Rebuilds the list every time it is called, keeping only configured bundles already
    /// downloaded, in config order.
    /// </summary>
    static public void Init()
    {
        if( Log.Validate( Log.Type.Server, Log.Verbosity.Entry ) )
            Debug.Log("Promotion - Init()");

        //Load what is in the config
        List<string> bundles = ConfigController.Config.CrossPromotionList;

        // Clear the current list of promotions
        currentPromotions = new List<string>();

        //Only store the promotions that have actually been pre-dl'ed
        for( int i = 0; i < bundles.Count; i++ )
        {
            // Only bundles that already exist are kept; missing ones are dropped rather than
            // waited for.
            if( AssetLibrary.BundleExists( bundles[i] ) )
            {
                currentPromotions.Add( bundles[i] );
            }
        }
 
        // Later calls to CheckPromotionsAvailable skip the rebuild, so later downloads stay unseen
        // until Init is called again.
        _init = true;
    }

    static public bool CheckPromotionsAvailable()
    {
        if( Log.Validate( Log.Type.Server, Log.Verbosity.Entry ) )
            Debug.Log("Promotion - CheckPromotionsAvailable()");
        
        // Allow the caller to call this even if we haven't yet explicitly inited Promotions
        if( !_init )
        {
            Init();
        }

        for( int i = 0; i < currentPromotions.Count; i++ )
        {
            // Existence is checked again, so a bundle removed since Init no longer counts.
            if ( AssetLibrary.BundleExists( currentPromotions[i] ) )
            {
                if( Log.Validate( Log.Type.Server, Log.Verbosity.Info ) )
                    Debug.Log("CheckPromotionsAvailable - Promotions available");
                
                //At least one promo is available
                return true;
            }
        }

        if( Log.Validate( Log.Type.Server, Log.Verbosity.Info ) )
            Debug.Log("CheckPromotionsAvailable - No promotions available");
        
        return false;
    }

    static public bool IsPromotionAvailable(
        string promotionName,
        bool isPreview = false
    )
    {
        // Preview lookups use the prefixed bundle, e.g. "summer" becomes "preview_summer".
        string bundleName = isPreview ? _PREVIEW_PREFIX + promotionName : promotionName;
        bool available = AssetLibrary.BundleExists( bundleName );

        if( Log.Validate( Log.Type.Server, Log.Verbosity.Info ) )
            Debug.Log("Promotion - Is promotion " + bundleName + " available? " + available );
        return available;
    }

    static public string GetRandomPromotion()
    {
        // Throws when the list is empty, and its field is null before Init. Callers should check
        // CheckPromotionsAvailable first. The integer Range excludes the upper bound, so every
        // index is valid.
        int index = UnityEngine.Random.Range(0, currentPromotions.Count);
        string promotion = currentPromotions[index];

        if( Log.Validate( Log.Type.Server, Log.Verbosity.Info ) )
            Debug.Log("Promotion - GetRandomPromotion: " + promotion );
        
        return promotion;
    }

    static public T GetPromotion<T>(
        string promotionName,
        bool isPreview = false
    )  where T : Object
    {
        string bundleName = isPreview ? _PREVIEW_PREFIX + promotionName : promotionName;

        // Synchronous load; the overload below hands the result to a callback instead.
        T asset =  AssetLibrary.Load<T>( bundleName );

        if( Log.Validate( Log.Type.Server, Log.Verbosity.Info ) )
            Debug.Log( "Promotion - GetPromotion: " + bundleName );

        return asset;
    }

    static public void GetPromotion<T>(
        string promotionName,
        System.Action<T> callback,
        bool isPreview = false
    ) where T : Object
    {
        string bundleName = isPreview ? _PREVIEW_PREFIX + promotionName : promotionName;

        if( Log.Validate( Log.Type.Server, Log.Verbosity.Info ) )
            Debug.Log("Promotion - GetPromotion: " + bundleName );

        AssetLibrary.Load<T>( bundleName, callback );
        return;
    }
}

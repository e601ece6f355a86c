using I2.Loc;
using System.Collections.Generic;
using UnityEngine;


public static class LocalizationBundlePatch
{
    // localisation asset is not a prefab, which means we'll need to temporarily add and remove it from the scene
    public static void CheckforLocalisationUpdate()
    {
        // The asset is loaded from the downloaded bundle; when it is missing or has no
        // LanguageSource, the localisation already present is kept.
        var localSource = ParseModule.AssetLibrary.Load<GameObject>("localization");
        var source = localSource ? localSource.GetComponent<LanguageSource>() : null;

        if (source == null)
        {
            return;
        }
        // force reset local, it didn't take reference from script as it is not in the scene
        I2.Loc.LocalizationManager.Sources = new List<LanguageSource>();
        LocalizationManager.AddSource(source);
    }

}

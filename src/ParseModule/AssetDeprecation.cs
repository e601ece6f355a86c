/*
 * Removes a fixed set of retired bundles from disk and from the asset library catalogues.
 * CheckBundles finds which listed bundles still have a .unity3d file. Only if at least one exists
 * does ClearBundles run: it rebuilds the asset catalogue without entries pointing at those
 * bundles, drops them from the bundle catalogue and deletes their files.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ParseModule
{
    public class AssetDeprecation
    {
        private static readonly string[] _deprecatedBundles =
        {
            "animal_rabbit",
            "animal_wolf",
            "animal_fox",
            "animal_bear",
            "animal_bee",
            "animal_mole",
            "animal_squirrel",
            "animal_frog",
            "animal_owl"
        };

        private const string _FILE_EXTENSION = ".unity3d";

        public static void CheckBundles()
        {
            if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
            {
                Debug.Log("AssetDeprecation - CheckBundles");
            }

            List<string> bundleToRemove = new List<string>();
            for (int i = 0; i < _deprecatedBundles.Length; i++)
            {
                if (FileIO.FileExists(_deprecatedBundles[i] + _FILE_EXTENSION, ""))
                {
                    bundleToRemove.Add(_deprecatedBundles[i]);
                }
            }

            if (bundleToRemove.Count > 0)
                ClearBundles(bundleToRemove);
        }

        private static void ClearBundles(List<string> bundleNames)
        {
            if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
            {
                Debug.Log("AssetDeprecation - ClearBundles");
            }

            // A set makes each membership test constant time. The asset catalogue maps asset name
            // to bundle name, so its entries are filtered by value.
            HashSet<string> removedBundles = new HashSet<string>(bundleNames);
            Dictionary<string, string> newAssetCatalog = new Dictionary<string, string>();
            // This is the library's own dictionary, edited in place and then assigned back through
            // the BundleCatalogue setter.
            Dictionary<string, List<string>> newBundleCatalog = AssetLibrary.BundleCatalogue;
            foreach (KeyValuePair<string, string> kvp in AssetLibrary.AssetCatalogue)
            {
                if (!removedBundles.Contains(kvp.Value))
                {
                    newAssetCatalog.Add(kvp.Key, kvp.Value);
                }
            }
            for (int i = 0; i < bundleNames.Count; i++)
            {
                if (Log.Validate(Log.Type.Server, Log.Verbosity.Info))
                {
                    Debug.Log("AssetDeprecation - ClearBundles() : Removing " + bundleNames[i]);
                }

                if (newBundleCatalog.ContainsKey(bundleNames[i]))
                    newBundleCatalog.Remove(bundleNames[i]);

                FileIO.DeleteFile(bundleNames[i] + _FILE_EXTENSION, "");
            }

            // The asset catalogue is replaced by the filtered copy, because it cannot be edited
            // while it is being enumerated.
            AssetLibrary.AssetCatalogue = newAssetCatalog;
            AssetLibrary.BundleCatalogue = newBundleCatalog;
        }
    }
}

/*
 * A static front for finding and loading assets by name. It keeps catalogues of asset-to-bundle
 * and bundle-to-contents names; each is read lazily from a disk file, and each property setter
 * writes its value back. Initialize compares the build time with the time local bundles were last
 * cached, re-caches when the build is newer, and then starts the downloader or calls back
 * directly. Load calls lower-case the name, find the owning bundle through AssetCatalogue, and
 * hand off to AssetLoader. The download checks and Download pass through to AssetDownloader.
 */
using System;
using System.Collections.Generic;
using ParseModule.LocalData;
using ParseModule.ServerData;
using UnityEngine;
using Debug = UnityEngine.Debug;
using AssetMetaData = ParseModule.LocalData.AssetMetaData;

namespace ParseModule
{
    public static class AssetLibrary
    {
        /// <summary>
        /// Maps asset name to the bundle holding it. Every lookup here lower-cases the name first,
        /// so only lower-case keys can be found.
        /// </summary>
        private static Dictionary<string, string> _assetCatalogue;

        private static Dictionary<string, List<string>> _bundleCatalogue;

        private static List<AssetMetaData> _nonDownloadedBundles;

        private static Dictionary<string, List<string>> _resourceBundleCatalogue;

        private static AssetDownloaderData _localBundlesCached;

        public static Dictionary<string, string> AssetCatalogue
        {
            // Read from disk on first access only. When the file is missing, an empty dictionary
            // is cached, and it reaches disk only through the setter.
            get { return _assetCatalogue ?? (_assetCatalogue = RetrieveFile("AssetCatalogue", new Dictionary<string, string>())); }
            set
            {
                _assetCatalogue = value;
                // Only assignment persists. Changing the returned dictionary in place alters the
                // cache but leaves the file as it was.
                FileIO.WriteToDisk(FileIO.Serialize(_assetCatalogue), "AssetCatalogue");
            }
        }

        /// <summary>
        ///     Names of the assets held by each asset bundle.
        /// </summary>
        public static Dictionary<string, List<string>> BundleCatalogue
        {
            get { return _bundleCatalogue ?? (_bundleCatalogue = RetrieveFile("BundleCatalogue", new Dictionary<string, List<string>>())); }
            set
            {
                _bundleCatalogue = value;
                FileIO.WriteToDisk(FileIO.Serialize(_bundleCatalogue), "BundleCatalogue");
            }
        }

        /// <summary>
        ///     Backup record of bundles yet to be downloaded.
        /// </summary>
        public static List<AssetMetaData> NonDownloadedBundles
        {
            // Unlike the other catalogues, this getter builds an empty list instead of reading a
            // file; only the setter touches disk.
            get { return _nonDownloadedBundles ?? (_nonDownloadedBundles = new List<AssetMetaData>()); }
            set
            {
                _nonDownloadedBundles = value;

                FileIO.WriteToDisk(FileIO.Serialize(value), "NonDownloadedBundles");
            }
        }

        public static Dictionary<string, List<string>> ResourceBundleCatalogue
        {
            get
            {
                var bundleFile = Resources.Load<TextAsset>("ResourceBundleCatalogue");
                // Reads the catalogue shipped as a TextAsset in Resources. It is deserialized on
                // the first get only, and an empty dictionary is used when the asset is absent.
                return _resourceBundleCatalogue ?? (_resourceBundleCatalogue = bundleFile ? FileIO.Deserialize<Dictionary<string, List<string>>>(bundleFile.bytes) : new Dictionary<string, List<string>>());
            }
        }

        /// <summary>
        ///     Details of local bundles last time they were cached.
        /// </summary>
        public static AssetDownloaderData LocalBundlesCached
        {
            // The fallback's lastUpdate is DateTime.MinValue, so any build time compares later,
            // and the first Initialize always caches local bundles.
            get { return _localBundlesCached ?? (_localBundlesCached = RetrieveFile("LocalBundlesCached", new AssetDownloaderData {lastUpdate = DateTime.MinValue})); }
            set
            {
                _localBundlesCached = value;
                FileIO.WriteToDisk(FileIO.Serialize(_localBundlesCached), "LocalBundlesCached");
            }
        }

        private static T RetrieveFile<T>(string fileName, T fallBackFile)
        {
            // The file content must deserialize as T. The fallback is returned as it is and is not
            // written to disk.
            return FileIO.FileExists(fileName) ? FileIO.Deserialize<T>(FileIO.ReadFromDisk<string>(fileName)) : fallBackFile;
        }

        public static void Initialize(Action callback)
        {
            if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
                Debug.Log("AssetDownloader - Initialize");

            // Both the comparison and the stored value use the UTC form of the build time.
            DateTime buildTime = Convert.ToDateTime(Version.GetVersionInfo().versionTime);
            // Example: on first run lastUpdate is MinValue, so caching runs and then stores this
            // build time. Later launches of the same build compare equal and skip caching until a
            // build with a later versionTime arrives.
            if (buildTime.ToUniversalTime() > LocalBundlesCached.lastUpdate)
            {
                AssetCache.CacheLocalBundles(() =>
                {
                    // Stored only once CacheLocalBundles calls back, so caching that never
                    // completes is tried again on the next launch.
                    LocalBundlesCached = new AssetDownloaderData(buildTime.ToUniversalTime());
                    // The caller's callback is handed to the downloader when it runs. Otherwise it
                    // is invoked here, and a null callback is allowed.
                    if (Reachability.IsServerReachable && !AssetDownloader.SkipDownload)
                        AssetDownloader.Init(callback);
                    else if (callback != null)
                        callback();
                });
            }
            else
            {
                if (Reachability.IsServerReachable && !AssetDownloader.SkipDownload)
                    AssetDownloader.Init(callback);
                else if (callback != null)
                    callback();
            }
        }

        /// <summary>
        ///     Load asset with name.
        /// </summary>
        public static void Load<T>(string assetToLoad, Action<T> callback) where T : UnityEngine.Object
        {
            // Lower-cased so the AssetCatalogue lookup in GetBundleName can match.
            var assetName = assetToLoad.ToLower();
            var bundleName = GetBundleName(assetName);
            AssetLoader.Load(assetName, bundleName, callback);
        }

        /// <summary>
        ///     Synchronously load asset with name.
        /// </summary>
        public static T Load<T>(string assetToLoad) where T : UnityEngine.Object
        {
            var assetName = assetToLoad.ToLower();
            var bundleName = GetBundleName(assetName);
            return AssetLoader.Load<T>(assetName, bundleName);
        }

        /// <summary>
        ///     Load asset bundle with name.
        /// </summary>
        public static void Load(string bundleName, Action<UnityEngine.Object[]> callback)
        {
			// Bundle loads skip the catalogue and go straight to the loader by name.
			AssetLoader.Load(bundleName.ToLower(), callback);
		}

		/// <summary>
		///     Synchronously load asset bundle with name.
		/// </summary>
		public static UnityEngine.Object[] Load(string bundleName)
		{
			return AssetLoader.Load(bundleName.ToLower());
		}

        public static void ClearBundleMemoryPool()
        {
            if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
                Debug.Log("AssetLibrary - ClearBundleCache");

            AssetLoader.ClearMemoryPool();
        }

        public static List<string> GetBundleContentNames(string bundleName)
        {
            List<string> names;
            // The catalogue's own list is returned, not a copy, so changes to it alter the cached
            // catalogue.
            if (BundleCatalogue.TryGetValue(bundleName.ToLower(), out names))
                return names;

            if (Log.Validate(Log.Type.Server, Log.Verbosity.Warning))
                Debug.Log("AssetLibrary - GetBundleContentNames: A bundle with that name does not exist.");

            // An unknown bundle yields a fresh empty list rather than null.
            return new List<string>();
        }

        public static int GetBundleContentCount(string bundleName)
        {
            List<string> names;
            if (BundleCatalogue.TryGetValue(bundleName.ToLower(), out names))
                return names.Count;

            if (Log.Validate(Log.Type.Server, Log.Verbosity.Warning))
                Debug.Log("AssetLibrary - GetBundleContentCount: A bundle with that name does not exist.");

            return 0;
        }

        public static bool AssetExists(string assetName)
        {
            return AssetCatalogue.ContainsKey(assetName.ToLower());
        }

        public static bool BundleExists(string bundleName)
        {
            return BundleCatalogue.ContainsKey(bundleName.ToLower());
        }

        /// <summary>
        /// Expects an already lower-cased name. Returns an empty name when no bundle holds the asset,
        /// and the loader then finds no bundle by that name.
        /// </summary>
        private static string GetBundleName(string assetName)
        {
            string bundleName;

            // On a miss TryGetValue leaves bundleName null and an error is logged; the load still
            // proceeds.
            if (!AssetCatalogue.TryGetValue(assetName, out bundleName))
                if (Log.Validate(Log.Type.Server, Log.Verbosity.Error))
                    Debug.LogError("Bundle Load Error : Error loading asset bundle, no bundle found containing: " + assetName);

            return bundleName ?? string.Empty;
        }

        public static bool IsDownloadRequired()
        {
            Dictionary<string, AssetTrigger.TriggerCondition> productIds;
            return IsDownloadRequired(out productIds);
        }

        public static bool IsDownloadRequired(out Dictionary<string, AssetTrigger.TriggerCondition> productIds)
        {
            if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
                Debug.Log("AssetLibrary - IsDownloadRequired");

            // Offline always reports nothing to download, with an empty id map.
            if (!Reachability.IsServerReachable)
            {
                productIds = new Dictionary<string, AssetTrigger.TriggerCondition>();
                return false;
            }

            // Before the downloader is initialized, a download is reported as required even though
            // no product ids are known yet.
            if (!AssetDownloader.isInitialized)
            {
                productIds = new Dictionary<string, AssetTrigger.TriggerCondition>();
                return true;
            }

            // The result depends on the downloader's queue after this call, not on the size of the
            // returned id map.
            productIds = AssetDownloader.CheckForDownloads();

            return AssetDownloader.AssetDownloadQueue.Count > 0;
        }

        ///<summary>Starts downloading new content to local storage</summary>
        public static void Download(Action callback)
        {
            if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
                Debug.Log("AssetLibrary - Download");

            AssetDownloader.InitDownload(callback);
        }
    }
}

/*
 * Loads asset bundles from "<name>.unity3d" files in the save location and keeps them in memory
 * for reuse. It is a scene MonoBehaviour whose instance runs the coroutines, but its state lives
 * in static dictionaries created in Awake, so Awake must run before any Load. Async loads read
 * with WWW, and a second request for a bundle already being read waits for the first reader. Sync
 * loads use AssetBundle.LoadFromMemory. Each newly loaded bundle is recorded in a size-capped
 * pool, and the oldest entries are evicted first. Eviction unloads a bundle only when its
 * per-bundle load count drops below one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ParseModule
{
    public class AssetLoader : MonoBehaviour
    {
        /// <summary>
        /// Compared with the sum of recorded bundle byte sizes (bytes read or file length), not
        /// with memory actually in use.
        /// </summary>
        private const int _MAX_MEMORY_POOL = 5120000; //5MB
        private static AssetLoader _instance;

        private static AssetLoader Instance
        {
            // Finds the AssetLoader in the scene on first use. Coroutines need this instance to
            // exist.
            get { return _instance ?? (_instance = FindObjectOfType<AssetLoader>()); }
        }

        // Current Sizes
        [SerializeField]
        private int _currentPoolSize;

        // Bundle Priority Keepers
        [SerializeField]
        private List<string> _bundlePoolOrder;

        /// <summary>
        /// Recorded size of each pooled bundle. Its values sum to _currentPoolSize, and its keys
        /// match _bundlePoolOrder, which is kept oldest first.
        /// </summary>
        private static Dictionary<string, int> _bundleMemoryPool;

        // Active Bundles
        private static Dictionary<string, AssetBundle> _loadedBundles;

        /// <summary>
        /// Bundles currently being read. A null value marks a synchronous read in progress.
        /// </summary>
        private static Dictionary<string, WWW> _loadingBundles;

        /// <summary>
        /// Incremented on every Load call, even one that fails, and decremented on each eviction or
        /// clear.
        /// </summary>
        private static Dictionary<string, int> _loadCounts;

        public void Awake()
        {
            // All static state is created here, so a Load before Awake runs would throw a
            // NullReferenceException.
            _bundlePoolOrder = new List<string>();
            _bundleMemoryPool = new Dictionary<string, int>();
            _loadedBundles = new Dictionary<string, AssetBundle>();
            _loadingBundles = new Dictionary<string, WWW>();
            _loadCounts = new Dictionary<string, int>();
        }

        public static void Load<T>(string assetName, string bundleName, Action<T> callback) where T : UnityEngine.Object
        {
            // Example: two loads of "ui" give a count of 2. The first eviction drops it to 1, and
            // the bundle stays in _loadedBundles although it has left the pool.
            if (_loadCounts.ContainsKey(bundleName))
                _loadCounts[bundleName]++;
            else
                _loadCounts.Add(bundleName, 1);

            // Two chained coroutines: first the bundle, then the asset. A null bundle passes a
            // null request, so the callback receives null.
            Instance.StartCoroutine(LoadAssetBundle(bundleName, bundle => { Instance.StartCoroutine(AsyncLoadAsset<T>(bundle != null ? bundle.LoadAssetAsync<T>(assetName) : null, result =>
            {
                if (callback != null)
                    callback(result);
                else if (Log.Validate(Log.Type.Server, Log.Verbosity.Error))
                    Debug.LogError("AssetLibrary : Callback is null.");
            }));}));
        }

        public static T Load<T>(string assetName, string bundleName) where T : UnityEngine.Object
        {
            if (_loadCounts.ContainsKey(bundleName))
                _loadCounts[bundleName]++;
            else
                _loadCounts.Add(bundleName, 1);

            AssetBundle bundle = LoadAssetBundleSync(bundleName);
            UnityEngine.Object target = null;
            if (bundle != null)
                target = bundle.LoadAsset<T>(assetName);
            else
            {
                if (Log.Validate(Log.Type.Server, Log.Verbosity.Error))
                    Debug.LogError("Bundle Load Error : Error loading asset bundle, no bundle found with the name: " + bundleName);
            }
            
            // A bundle that did not load leaves target null, and the cast returns null.
            return (T)target;
        }

        public static void Load(string searchBundleName, Action<UnityEngine.Object[]> callback)
        {
			// This overload lower-cases itself. The synchronous overload below uses the name as
			// given, which AssetLibrary has already lower-cased.
			string bundleName = searchBundleName.ToLower();

			if (_loadCounts.ContainsKey(bundleName))
				_loadCounts[bundleName]++;
			else
				_loadCounts.Add(bundleName, 1);

			Instance.StartCoroutine(LoadAssetBundle(bundleName, bundle => { Instance.StartCoroutine(AsyncLoadAssets(bundle != null ? bundle.LoadAllAssetsAsync() : null, result =>
			{
				if (callback != null)
					callback(result);
				else if (Log.Validate(Log.Type.Server, Log.Verbosity.Error))
					Debug.LogError("AssetLibrary : Callback is null.");
			})); }));
		}

		public static UnityEngine.Object[] Load(string bundleName)
		{
			if (_loadCounts.ContainsKey(bundleName))
				_loadCounts[bundleName]++;
			else
				_loadCounts.Add(bundleName, 1);

			AssetBundle bundle = LoadAssetBundleSync(bundleName);
			// Starts as an empty array, so callers get an empty array rather than null when the
			// bundle is missing.
			UnityEngine.Object[] target = new UnityEngine.Object[0];
			if (bundle != null)
				target = bundle.LoadAllAssets();
			else
			{
				if (Log.Validate(Log.Type.Server, Log.Verbosity.Error))
					Debug.LogError("Bundle Load Error : Error loading asset bundle, no bundle found with the name: " + bundleName);
			}

			return target;
		}

        private static IEnumerator LoadAssetBundle(string bundleToLoad, Action<AssetBundle> callback)
        {
            if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
                Debug.Log("LoadAssetBundle : BundleName = " + bundleToLoad);

            AssetBundle bundle;
            // An already loaded bundle is handed back within the coroutine's first step, without
            // yielding.
            if (_loadedBundles.TryGetValue(bundleToLoad, out bundle))
            {
                if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
                    Debug.Log("LoadAssetBundle : Bundle cached in memory pool.");
                callback(bundle);
            }
            else
            {
                WWW req;

                // Another coroutine or a synchronous load is reading this bundle, so this one
                // waits rather than reading it twice.
                if (_loadingBundles.TryGetValue(bundleToLoad, out req))
                {
                    // The waiter never adds the bundle to the pool itself; the first loader does
                    // that, so the waiter takes the loaded bundle once that loader is done.
                    while (_loadingBundles.ContainsKey(bundleToLoad))
                        yield return null;
                    // If the first loader failed, nothing was added, and bundle stays null.
                    _loadedBundles.TryGetValue(bundleToLoad, out bundle);
                }
                else
                {
                    var bundleName = bundleToLoad + ".unity3d";
                    if (FileIO.FileExists(bundleName))
                    {
                        // Builds a file URL from the save location prefix and the bundle file
                        // name.
                        req = new WWW("file://" + FileIO.GetSaveLocationPrefix() + bundleName);
                        _loadingBundles.Add(bundleToLoad, req);
                        yield return req;
                        if (req.error != null)
                            if (Log.Validate(Log.Type.Server, Log.Verbosity.Error))
                                Debug.LogError("Bundle Load Exception : Error loading asset bundle " + bundleName + ". " + req.error);

                        // A synchronous load of the same bundle may have finished during the read;
                        // its bundle is kept, and a bundle that failed to read is not kept.
                        if (!_loadedBundles.TryGetValue(bundleToLoad, out bundle) && (bundle = req.assetBundle) != null)
                        {
                            // The pool records bytesDownloaded as the bundle's size.
                            Instance.ManageMemoryPool(bundleToLoad, req.bytesDownloaded);
                            _loadedBundles.Add(bundleToLoad, bundle);
                        }
                        // Removed only after the bundle has been added, so waiters polling this
                        // dictionary find it in _loadedBundles.
                        _loadingBundles.Remove(bundleToLoad);
                        req.Dispose();
                    }
                    else
                    {
                        if (Log.Validate(Log.Type.Server, Log.Verbosity.Error))
                            Debug.LogError("Bundle Load Exception : Error loading asset bundle " + bundleToLoad + " does not exist! Please download asset bundles before attempting to access them.");
                    }
                }

                // Receives null when the file is missing or could not be read.
                callback(bundle);
            }
        }

        private static AssetBundle LoadAssetBundleSync(string bundleToLoad)
        {
            if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
                Debug.Log("LoadAssetBundleSync : BundleName = " + bundleToLoad);

            AssetBundle bundle;
            if (!_loadedBundles.TryGetValue(bundleToLoad, out bundle))
            {
                var bundleName = bundleToLoad + ".unity3d";

                if (FileIO.FileExists(bundleName))
                {
                    // A null placeholder marks the bundle as loading while the synchronous read
                    // runs; it takes the place of an async read of the same bundle still under way.
                    _loadingBundles[bundleToLoad] = null;
                    var bytes = FileIO.ReadFromDisk<byte[]>(bundleName, FileIO.GetSaveLocationPrefix());
                    bundle = AssetBundle.LoadFromMemory(bytes);
                    // The pool records the file's byte length as the bundle's size.
                    Instance.ManageMemoryPool(bundleToLoad, bytes.Length);
                    _loadedBundles.Add(bundleToLoad, bundle);
                    // Removing the mark releases any async waiter, which then finds this bundle
                    // already loaded.
                    _loadingBundles.Remove(bundleToLoad);
                }
                else
                {
                    if (Log.Validate(Log.Type.Server, Log.Verbosity.Error))
                        Debug.LogError("Bundle Load Exception : Error loading asset bundle " + bundleName + " does not exist! Please download asset bundles before attempting to access them.");
                }
            }
            else
            {
                if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
                    Debug.Log("LoadAssetBundleSync : Bundle cached in memory pool.");
            }
            
            return bundle;
        }

        private static IEnumerator AsyncLoadAsset<T>(AssetBundleRequest bundleReq, Action<T> callback) where T : UnityEngine.Object
        {
            // Yielding a null request just waits one frame before the null check below.
            yield return bundleReq;

            var asset = bundleReq != null ? bundleReq.asset : null;

            callback((T)asset);
        }

        private static IEnumerator AsyncLoadAssets(AssetBundleRequest bundleReq, Action<UnityEngine.Object[]> callback)
        {
            yield return bundleReq;

            // A null request yields an empty array, matching the synchronous overload.
            var assets = bundleReq != null ? bundleReq.allAssets : new UnityEngine.Object[0];

            callback(assets);
        }

        public static void ClearMemoryPool(bool unloadAssets = false)
        {
            // Walks from the newest entry to the oldest and empties the pool. Only bundles whose
            // load count then drops below one are actually unloaded.
            for (var i = Instance._bundlePoolOrder.Count; i > 0; i--)
            {
                var bundleName = Instance._bundlePoolOrder[i - 1];
                // Each bundle's recorded size is subtracted, so _currentPoolSize returns to zero
                // once the list is empty.
                Instance._currentPoolSize -= _bundleMemoryPool[bundleName];
                _bundleMemoryPool.Remove(bundleName);
                Instance._bundlePoolOrder.RemoveAt(i - 1);
                Instance.UnloadBundle(bundleName, unloadAssets);
            }
        }

        private void ManageMemoryPool(string bundleName, int bundleSize)
        {
            // The new bundle is recorded before eviction, so its own size counts toward the cap.
            _currentPoolSize += bundleSize;
            _bundleMemoryPool.Add(bundleName, bundleSize);
            _bundlePoolOrder.Add(bundleName);

            // Uses >=, so a pool that reaches exactly 5120000 bytes also evicts. A single bundle
            // at or above the cap evicts everything else, and is itself evicted by the next load.
            while (_currentPoolSize >= _MAX_MEMORY_POOL && _bundlePoolOrder[0] != bundleName)
            {
                var bundle = _bundlePoolOrder[0]; // remove 1st bundle in list (oldest)
                _currentPoolSize -= _bundleMemoryPool[bundle];
                _bundleMemoryPool.Remove(bundle);
                _bundlePoolOrder.RemoveAt(0);
                // With false, assets already taken from the bundle stay in memory.
                UnloadBundle(bundle, false);
            }
        }

        private void UnloadBundle(string bundleName, bool allAssets)
        {
            // Bundles with no load count are left untouched.
            if (_loadCounts.ContainsKey(bundleName))
            {
                _loadCounts[bundleName]--;
                if (_loadCounts[bundleName] < 1)
                {
                    _loadCounts.Remove(bundleName);
                    AssetBundle bundle;
                    if (_loadedBundles.TryGetValue(bundleName, out bundle))
                    {
                        bundle.Unload(allAssets);
                        _loadedBundles.Remove(bundleName);
                    }
                }
            }
        }
    }
}

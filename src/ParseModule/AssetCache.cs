/*
 * Copies asset bundles packaged as Resources text assets onto disk as .unity3d files and records
 * their asset names. The work runs as a coroutine on the scene's AssetCache, one bundle per frame,
 * and invokes the stored completion callback at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ParseModule
{
    public class AssetCache : MonoBehaviour
    {
        private static AssetCache _instance;
        public static AssetCache Instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = FindObjectOfType<AssetCache>();
                }
                return _instance;
            }
        }

        public bool skipMigration;

        public static void CacheLocalBundles(System.Action callback)
        {
            if(callback != null)
            {
                // A null callback leaves any previously stored callback in place, so that one
                // still fires when this run finishes.
                _onCacheComplete = callback;
            }

            Instance.StartCoroutine(Instance.Cache());
        }

        private static System.Action _onCacheComplete;

        private IEnumerator Cache()
        {
            if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
            {
                Debug.Log("AssetCache - CacheLocalBundles");
            }

            // Keys are copied into a list so the loop can yield across frames without enumerating
            // the dictionary itself.
            List<string> bundlesToMove = new List<string>(AssetLibrary.ResourceBundleCatalogue.Keys);
            for (int i = 0; i < bundlesToMove.Count; i++)
            {
                TextAsset bundleToMove = Resources.Load<TextAsset>("AssetBundles/" + bundlesToMove[i]);
                FileIO.WriteToDisk(bundleToMove.bytes, bundlesToMove[i] + ".unity3d", "");

                List<string> newAssets;
                AssetLibrary.ResourceBundleCatalogue.TryGetValue(bundlesToMove[i], out newAssets);

                if (newAssets != null)
                {
                    AssetDownloader.RecordAssets(bundlesToMove[i], newAssets.ToArray());
                }

                yield return null;
            }
            if (_onCacheComplete != null)
                _onCacheComplete();
        }
    }
}

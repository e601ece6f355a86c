/*
 * Runs coroutines for code that has no MonoBehaviour of its own by creating one hidden host object
 * on first use and starting each coroutine on it.
 */
using UnityEngine;
using System.Collections;

namespace I2
{
    public class CoroutineManager : MonoBehaviour
    {
        private static CoroutineManager mInstance;
        public static Coroutine Start(IEnumerator coroutine)
        {
            if (mInstance == null)
            {
                var go = new GameObject("_Coroutiner");
                go.hideFlags |= HideFlags.HideAndDontSave;
                mInstance = go.AddComponent<CoroutineManager>();

                // The host is kept across scene loads only in play mode.
                if (Application.isPlaying)
                    DontDestroyOnLoad(go);
            }

            return mInstance.StartCoroutine(coroutine);
        }
    }
}

/*
 * Downloads images from URLs through one lazily created component, passing each result to a
 * caller's callback.
 */
using UnityEngine;
using System;
using System.Collections;

public class AsyncWebDownloader : MonoBehaviour {

    // Creates/gets a singleton AsyncWebDownloader.
    public static AsyncWebDownloader Instance
    {
        get
        {
            // The first access builds a new GameObject to host the component; later accesses reuse
            // it.
            if (_instance == null)
            {
                GameObject go = new GameObject("AsyncWebDownloader");
                _instance = go.AddComponent<AsyncWebDownloader>();
            }

            return _instance;
        }
    }

    public void DownloadImage(string url, Action<Texture2D> callback)
    {
        StartCoroutine(Download(url, callback));
    }

    private static AsyncWebDownloader _instance;     // Singleton instance of AsyncWebDownloader.

    private IEnumerator Download(string url, Action<Texture2D> callback)
    {
        WWW www = new WWW(url);
        // Suspends the coroutine until the request finishes.
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            callback(www.texture);
        }
        else
        {
            // Any download error yields null, so callbacks must handle it.
            callback(null);
        }
        www.Dispose();
    }
}

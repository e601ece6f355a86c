using System;
using System.Collections;
using System.Threading;
using UnityEngine;

/// <summary>
/// IPing over Unity's Ping, on its own object kept across scenes so the asynchronous form can run
/// a coroutine.
/// </summary>
public class UnityPing : MonoBehaviour, IPing
{
    /// <summary>
    /// Milliseconds between looks at a running ping.
    /// </summary>
    private const int _POLL_INTERVAL = 50;

    public string PingAddress { get; set; }

    public static IPing Spawn()
    {
        GameObject go = new GameObject("UnityPing");
        DontDestroyOnLoad(go);
        return go.AddComponent<UnityPing>();
    }

    /// <summary>
    /// Blocks the calling thread until the ping answers or timeOut seconds pass.
    /// </summary>
    public bool PingSync(float timeOut)
    {
        Ping ping = new Ping(PingAddress);
        int waited = 0;
        while (!ping.isDone && waited < timeOut * 1000f)
        {
            Thread.Sleep(_POLL_INTERVAL);
            waited += _POLL_INTERVAL;
        }
        bool answered = ping.isDone && ping.time >= 0;
        ping.DestroyPing();
        return answered;
    }

    public void PingAsync(float timeOut, Action<bool> callback)
    {
        StartCoroutine(PingRoutine(timeOut, callback));
    }

    private IEnumerator PingRoutine(float timeOut, Action<bool> callback)
    {
        Ping ping = new Ping(PingAddress);
        float start = Time.realtimeSinceStartup;
        while (!ping.isDone && Time.realtimeSinceStartup - start < timeOut)
        {
            yield return null;
        }
        bool answered = ping.isDone && ping.time >= 0;
        ping.DestroyPing();
        if (callback != null)
        {
            callback(answered);
        }
    }
}

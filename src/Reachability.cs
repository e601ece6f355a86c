using System;
using System.Diagnostics;
using System.Threading.Tasks;
using I2.Loc;
using Parse;
using UnityEngine;
using UserInterface.System;

using Debug = UnityEngine.Debug;

/// <summary>
/// Tells whether the game server answers. A check sends the server a request and waits for the
/// answer up to a time out; its result holds for a while, so frequent callers do not each wait.
/// Failed checks and the average answer time are kept for the support record.
/// </summary>
public static class Reachability
{
    private const float _TIME_OUT = 2f;
    /// <summary>
    /// Seconds a check's result holds.
    /// </summary>
    private const float _CHECK_INTERVAL = 30f;
    /// <summary>
    /// Seconds the game stays offline after TempOfflineMode.
    /// </summary>
    private const float _TEMP_OFFLINE_TIME = 60f;

    private static bool _checked;
    private static bool _lastResult;
    private static float _lastCheckTime;
    private static bool _tempOffline;
    private static float _tempOfflineStart;
    private static int _answeredChecks;

    /// <summary>
    /// Checks whose request failed or timed out.
    /// </summary>
    public static int FailChecks { get; private set; }

    /// <summary>
    /// Mean answer time, in seconds, of the checks that were answered.
    /// </summary>
    public static float AverageTime { get; private set; }

    public static bool IsServerReachable
    {
        get
        {
            float now = Time.realtimeSinceStartup;
            if (_tempOffline)
            {
                // A clock that went back (a new run of the engine) also ends the offline spell.
                float offlineFor = now - _tempOfflineStart;
                if (offlineFor >= 0f && offlineFor < _TEMP_OFFLINE_TIME)
                {
                    return false;
                }
                _tempOffline = false;
            }

            float sinceCheck = now - _lastCheckTime;
            if (!_checked || sinceCheck < 0f || sinceCheck >= _CHECK_INTERVAL)
            {
                _lastResult = CheckServer();
                _lastCheckTime = now;
                _checked = true;
            }
            return _lastResult;
        }
    }

    /// <summary>
    /// Treats the server as unreachable for a short while, after a call to it failed, so the
    /// game carries on offline instead of failing call after call.
    /// </summary>
    public static void TempOfflineMode()
    {
        if (Log.Validate(Log.Type.Server, Log.Verbosity.Warning))
        {
            Debug.LogWarning("Reachability : Temporary offline mode for " + _TEMP_OFFLINE_TIME + " seconds.");
        }
        _tempOffline = true;
        _tempOfflineStart = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Tells the player the store cannot be reached.
    /// </summary>
    public static void ShowStoreOffline()
    {
        PopupMachine.Spawn(new GenericTextPopup(ScriptLocalization.Get("GSTORE_Fail"), ScriptLocalization.Get("GSTORE_Offline"), ScriptLocalization.Get("GSTORE_Okay")));
    }

    /// <summary>
    /// Asks the server for its config, the one request that needs neither a user nor cloud code.
    /// </summary>
    private static bool CheckServer()
    {
        Stopwatch stopwatch = Stopwatch.StartNew();
        bool answered;
        try
        {
            Task<ParseConfig> request = ParseConfig.GetAsync();
            answered = request.Wait(TimeSpan.FromSeconds(_TIME_OUT)) && request.Status == TaskStatus.RanToCompletion;
        }
        catch (AggregateException e)
        {
            if (Log.Validate(Log.Type.Server, Log.Verbosity.Warning))
            {
                Debug.LogWarning("Reachability : Server not reachable: " + e.InnerException.Message);
            }
            answered = false;
        }
        stopwatch.Stop();

        if (!answered)
        {
            FailChecks++;
            return false;
        }

        float time = (float)stopwatch.Elapsed.TotalSeconds;
        AverageTime = (AverageTime * _answeredChecks + time) / (_answeredChecks + 1);
        _answeredChecks++;
        return true;
    }
}

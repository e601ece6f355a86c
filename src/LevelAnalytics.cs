/*
 * Records level events (completions, fails, retries and hints) as dictionaries in a static cache
 * and sends them in batches to the "RecordAnalytics" cloud function. Each save must first pass a
 * sampling check that is made once per session. The entry is then appended, and the cache is
 * uploaded once it holds twenty entries and the server is reachable. Gender and age group are read
 * when the upload is built, not when the event happens.
 */
using System;
using System.Collections.Generic;
using ParseModule;
using UnityEngine;

public static class LevelAnalytics
{
    const int CACHE_AMOUNT = 20;
    static Action<ServerResult> tx;
    static List<Dictionary<string, object>> cachedLevelAnalytics = new List<Dictionary<string, object>>();

    static string _ageGroup = "Unset";
    static string _gender = "Unset";
    /// <summary>
    /// -1 means the sampling decision has not been made yet, 1 means submit and 0 means skip.
    /// </summary>
    static int _shouldSubmit = -1;

    static bool _ShouldSubmit()
    {
        
        if (_shouldSubmit == -1)
        {   
            int Allocation = ConfigController.Config.AnalyticsAllocation;
            // The integer Random.Range excludes its maximum and yields 1 to 99. With Allocation
            // 50, rolls 1 to 49 submit, which is 49 of 99 sessions. An Allocation of 1 or less
            // never submits.
            bool submit = UnityEngine.Random.Range(1, 100) < Allocation;
            _shouldSubmit = submit ? 1 : 0; 
        }
        
        return _shouldSubmit == 1;
    }


    static public void SetDemographicData(string gender, int age)
    {
        // A negative age keeps the previous age group (initially "Unset") but still replaces the
        // gender. Age 24 fails the tests for under 13 and under 18, then gets "18-24".
        if (age > -1)
        {
            if (age < 13)
                _ageGroup = "-13";
            else if (age < 18)
                _ageGroup = "13-17";
            else if (age < 25)
                _ageGroup = "18-24";
            else if (age < 35)
                _ageGroup = "25-34";
            else if (age < 45)
                _ageGroup = "35-44";
            else if (age < 55)
                _ageGroup = "45-54";
            else
                _ageGroup = "55+";
        }

        _gender = gender;
        Debug.Log(string.Format("Analytic Data - [Gender: {0} Age: {1} Age Group {2}]", _gender, age, _ageGroup));
    }

    static public void SaveLevelComplete(int level, float time, float score, int moves, int stars)
    {
        if (!_ShouldSubmit())
            return;
        cachedLevelAnalytics.Add(new Dictionary<string, object>()
        {
            { "Level", level },
            { "Time", time },
            { "Score", score },
            { "Moves", moves },
            { "Stars", stars }
        });

        UploadedIfNeeded();
    }

    static public void SaveFail(int level)
    {
        if (!_ShouldSubmit())
            return;
        // Fail, retry and hint entries carry a zero score. Retry and hint entries also carry a
        // flag of 1, which separates them from completions.
        cachedLevelAnalytics.Add(new Dictionary<string, object>()
        {
            { "Level", level },
            { "Score", 0 }
        });
        UploadedIfNeeded();
    }

    static public void SaveRetryHit(int level)
    {
        if (!_ShouldSubmit())
            return;
        cachedLevelAnalytics.Add(new Dictionary<string, object>()
        {
            { "Level", level },
            { "Score", 0 },
            { "Retry", 1 }
        });
        UploadedIfNeeded();
    }

    static public void SaveHintHit(int level)
    {
        if (!_ShouldSubmit())
            return;
        cachedLevelAnalytics.Add(new Dictionary<string, object>()
        {
            { "Level", level },
            { "Score", 0 },
            { "Hints", 1 }
        });

        UploadedIfNeeded();
    }

    static void UploadedIfNeeded()
    {
        // If the server is unreachable at twenty entries, the cache keeps growing and this check
        // runs again on every later save.
        if (cachedLevelAnalytics.Count >= CACHE_AMOUNT)
            if (Reachability.IsServerReachable)
                UploadCachedAnalytics();
    }

    static public void UploadCachedAnalytics()
    {
        List<string> analytics = new List<string>();
    	
        foreach (var data in cachedLevelAnalytics)
        {
            // Entries for the same level share one label, such as "Level 3 - Unset (Unset)". The
            // analytics list holds each label once, while every entry keeps its own copy.
            string analytic = string.Format("Level {0} - {1} ({2})", data["Level"], _gender, _ageGroup);
            
            if (!data.ContainsKey("Analytic"))
                data.Add("Analytic", analytic);
            
            if (!analytics.Contains(analytic))
                analytics.Add(analytic);
        }
    
        Dictionary<string, object> param = new Dictionary<string, object>
        {
            {"analytics",analytics},
            {"cachedCalls",cachedLevelAnalytics},
        };
        // Events recorded while this upload is pending go to a new cache, so they are neither
        // dropped when it completes nor sent again with it.
        cachedLevelAnalytics = new List<Dictionary<string, object>>();
        
        // The callback only logs and ignores the result, so entries from a failed call are not put
        // back into the cache.
        ParseModule.Server.CloudCall("RecordAnalytics", param, result =>
        {
            Debug.Log("LevelAnalytics : Analytics saved.");
        });
    }
}

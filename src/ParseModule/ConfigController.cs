/*
 * Holds the active Config and decides when to refetch it and whether the app binary is out of
 * date. The time of the last successful fetch is stored in the "LastConfigFetch" file through
 * DateTimeHolder and read back from disk on every access. ConfigFetchRequired compares the time
 * elapsed in UTC with the config's refresh interval in hours. RetrieveConfig asks Server for the
 * config, applies it, and stamps the fetch time. VersionUpdateCheck compares the local version
 * string with the config's binary version.
 */
using System;
using ParseModule.LocalData;
using ParseModule.ServerData;
using UnityEngine;

namespace ParseModule
{
    public static class ConfigController
    {
        #region Variables

        public static Config Config { get; set; } = new Config();

        private static DateTime LastConfigRefresh
        {
            // Read from disk on every access; a missing file counts as never fetched.
            get { return FileIO.FileExists("LastConfigFetch") ? FileIO.Deserialize<DateTimeHolder>(FileIO.ReadFromDisk<string>("LastConfigFetch")).date : DateTime.MinValue; }
            set { FileIO.WriteToDisk(FileIO.Serialize(new DateTimeHolder(value)), "LastConfigFetch"); }
        }
        #endregion

        #region Checks

        public static bool ConfigFetchRequired()
        {
            if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
                Debug.Log("ConfigController - ConfigFetchRequired()");

            // Example: an interval of 24 with a last fetch 25 hours ago gives true.
            var updateInterval = System.TimeSpan.FromHours(Config.ConfigRefreshInterval);
            if (LastConfigRefresh == DateTime.MinValue)
                return true;

            // The stored time comes from UtcNow, so both sides of the comparison are in UTC.
            return DateTime.UtcNow - LastConfigRefresh > updateInterval;
        }

        #endregion

        #region Retrieval

        public static void RetrieveConfig(Action callback = null)
        {
            if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
                Debug.Log("ConfigController - RetrieveConfig()");

            Server.RetrieveConfig(result =>
            {
                if (Log.Validate(Log.Type.Server, Log.Verbosity.Info))
                    Debug.Log("ConfigController - RetrieveConfig() - Config retrieved.");

                // The fetch time is stamped only inside the server callback, so a fetch that never
                // returns leaves the old time in place.
                Config.ParseConfig = result;
                LastConfigRefresh = DateTime.UtcNow;

                if (callback != null)
                    callback();
            });
        }

        #endregion

        private static string LocalVersion { get { return Version.GetVersionInfo().version; } }

        public static bool VersionUpdateCheck()
        {
            if (LocalVersion == null || Config.BinaryVersion == null)
            {
                if (LocalVersion == null && Log.Validate(Log.Type.Server, Log.Verbosity.Info))
                    Debug.Log("ConfigController - VersionUpdateCheck() - No local version detected.");
                if (Config.BinaryVersion == null && Log.Validate(Log.Type.Server, Log.Verbosity.Info))
                    Debug.Log("ConfigController - VersionUpdateCheck() - No config version detected.");
                return false;
            }
            // System.Version compares each number separately, so "1.10" ranks above "1.9". A
            // string such as "1.2-beta" makes the constructor throw.
            var localVersion = new System.Version(LocalVersion);
            var otaVersion = new System.Version(Config.BinaryVersion);
            if (localVersion >= otaVersion)
            {
                if (Log.Validate(Log.Type.Server, Log.Verbosity.Info)) 
                    Debug.Log("ConfigController - VersionUpdateCheck() - Version is up to date");

                return false;
            }
            if (Log.Validate(Log.Type.Server, Log.Verbosity.Info)) 
                Debug.Log("ConfigController - VersionUpdateCheck() - Version requires update");
            return true;
        }
    }
}

/// <summary>
/// Wraps a DateTime so it is serialized as an object. The parameterless constructor is there for
/// deserialization.
/// </summary>
public class DateTimeHolder
{
    public DateTime date;

    public DateTimeHolder() { }

    public DateTimeHolder(DateTime input)
    {
        date = input;
    }
}

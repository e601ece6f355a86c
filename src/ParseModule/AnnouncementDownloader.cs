using System;
using System.Collections.Generic;
using UnityEngine;

namespace ParseModule
{
    /// <summary>
    /// Fetches the start-up announcement: the first by priority, for this platform, that this
    /// device has not had before. Each fetched announcement is recorded, so it comes once.
    /// </summary>
    public static class AnnouncementDownloader
    {
        private const string _SEEN_FILE = "SeenAnnouncements";

        /// <summary>
        /// The announcement fetched this session; null when there was none to fetch.
        /// </summary>
        public static LocalData.Announcement Announcement { get; private set; }

        private static List<string> SeenAnnouncements
        {
            get { return FileIO.FileExists(_SEEN_FILE) ? FileIO.Deserialize<List<string>>(FileIO.ReadFromDisk<string>(_SEEN_FILE)) : new List<string>(); }
            set { FileIO.WriteToDisk(FileIO.Serialize(value), _SEEN_FILE); }
        }

        /// <summary>
        /// The callback runs once the server has answered, whatever the answer.
        /// </summary>
        public static void Fetch(Action callback)
        {
            if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
                Debug.Log("AnnouncementDownloader - Fetch()");

            List<string> seen = SeenAnnouncements;
            Server.FetchAnnouncement(seen, AssetDownloader.GetCurrentPlatform(false), result =>
            {
                if (!result.isSuccessful)
                {
                    if (Log.Validate(Log.Type.Server, Log.Verbosity.Warning))
                        Debug.LogWarning("AnnouncementDownloader - Fetch() - Failed with " + result.error);
                }
                else if (result.payload != null)
                {
                    ServerData.Announcement fetched = result.payload;
                    Announcement = new LocalData.Announcement(fetched.ObjectId, fetched.Priority, new List<string> { fetched.Platforms },
                        fetched.Title, fetched.TextInfo, null, null, fetched.Url, fetched.Unit, fetched.Amount);
                    seen.Add(fetched.ObjectId);
                    SeenAnnouncements = seen;
                }

                if (callback != null)
                    callback();
            });
        }
    }
}

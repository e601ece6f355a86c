using System;
using System.Collections.Generic;
using UnityEngine;

namespace ParseModule {
    /// <summary>
    /// Keeps what support needs in the local user's Support record: the devices the player used,
    /// the connection statistics and failed purchases. Saves that support relies on also go to the
    /// server user.
    /// </summary>
    public static class SupportController {
        private static LocalData.Support Support { get { return UserController.LocalUser.Support; } }

        /// <summary>
        /// Adds this device and build to the record the first time they are seen, then saves to
        /// the server as well. The callback runs in either case.
        /// </summary>
        public static void RecordSystemInfo(Action callback) {
            string device = string.Format("{0} | {1} | {2}", SystemInfo.deviceModel, SystemInfo.operatingSystem, Version.GetVersionInfo().version);

            if(Support.Devices == null) {
                Support.Devices = new List<string>();
            }

            if(Support.Devices.Contains(device)) {
                if(callback != null) {
                    callback();
                }
                return;
            }

            if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                Debug.Log("SupportController - RecordSystemInfo() : New device " + device);
            }

            Support.Devices.Add(device);
            Support.Changes++;
            UserController.Save(callback, true);
        }

        /// <summary>
        /// Copies the connection statistics into the record; only a change counts as one.
        /// </summary>
        public static void RecordDiagnostics() {
            if(Support.FailedPings != Reachability.FailChecks) {
                Support.FailedPings = Reachability.FailChecks;
            }
            if(Support.AveragePingTime != Reachability.AverageTime) {
                Support.AveragePingTime = Reachability.AverageTime;
            }
        }

        /// <summary>
        /// Adds the serialized receipt of a failed purchase and saves it to the server at once.
        /// </summary>
        public static void RecordFailedPurchase(string receipt, Action callback) {
            if(Support.FailedPurchases == null) {
                Support.FailedPurchases = new List<string>();
            }

            Support.FailedPurchases.Add(receipt);
            Support.Changes++;
            UserController.Save(callback, true, true);
        }
    }
}

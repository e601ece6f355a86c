/*
 * Picks one eligible daily popup at random from a fixed set of trackers and saves when each was
 * last revealed. The tracker list is built lazily on first access, and saved reveal times are
 * restored by list position, so the order built in LoadDailyPopups must match the saved order.
 * GetDailyPopup gives the built popup to the caller with an action that records the reveal and
 * rewrites all times to disk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UserInterface.System;

public class DailyPopupVendor {
  
  static List<DailyPopupTracker> _dailyPopups;

  static List<DailyPopupTracker> DailyPopups {
    get {
      if (_dailyPopups == null) LoadDailyPopups();
      return _dailyPopups;
    }
  }

  static void LoadDailyPopups() {
    _dailyPopups = new List<DailyPopupTracker> {
      new SendLivesTracker(),
      new InviteFriendsTracker()
    };
    if (FileIO.FileExists("DailyPopups")) {
      SetLastRevealTimes(FileIO.Deserialize<List<DateTime>>(
          FileIO.ReadFromDisk<byte[]>("DailyPopups")));
    }
  }

  public static void GetDailyPopup(Action<Popup, Action> callback) {
    // PlayerPrefs.GetInt returns 0 for a missing key, so only the very first call counts as a
    // first run; the flag is set at once, even if no popup ends up shown.
    bool firstRun = PlayerPrefs.GetInt("showDailyBefore") == 0;
    if (firstRun) PlayerPrefs.SetInt("showDailyBefore", 1);

    List<DailyPopupTracker> possiblePopups = new List<DailyPopupTracker>();
    for (int i = 0; i < DailyPopups.Count; i++) {
      if (firstRun && DailyPopups[i].CanShowFirstRun())
        possiblePopups.Add(DailyPopups[i]);
      else if (!firstRun && DailyPopups[i].CanShow())
        possiblePopups.Add(DailyPopups[i]);
    }
    if (possiblePopups.Count == 0) {
      if (callback != null) callback(null, null);
      return;
    }
    // The int upper bound is exclusive: with 2 candidates this yields 0 or 1.
    int popupId = UnityEngine.Random.Range(0, possiblePopups.Count);
    if (callback != null) possiblePopups[popupId].CreatePopup(newPopup => {
      if (callback != null) callback(newPopup, () => {
        // The reveal is recorded only when the caller invokes this action, not when the popup is
        // built.
        possiblePopups[popupId].SetLastReveal();
        FileIO.WriteToDisk(FileIO.Serialize(GetLastRevealTimes()), "DailyPopups");
      });
    });
  }

  static List<DateTime> GetLastRevealTimes() {
    List<DateTime> times = new List<DateTime>();
    for (int i = 0; i < DailyPopups.Count; i++) {
      times.Add(DailyPopups[i].lastReveal);
    }
    return times;
  }

  static void SetLastRevealTimes(List<DateTime> revealTimes) {
    for (int i = 0; i < DailyPopups.Count; i++) {
      // Times map to trackers by index, so the saved list needs at least one entry per tracker.
      DailyPopups[i].lastReveal = revealTimes[i];
    }
  }
}

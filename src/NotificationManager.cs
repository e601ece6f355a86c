// Stand-in for the device's local notifications: it keeps the pending reminder's due time and logs it; nothing is shown.
using System;
using UnityEngine;

/// <summary>
/// The local reminder the game leaves for the player: the goblin reminder, due when a roadblock's
/// wait is over. Only one is pending at a time.
/// </summary>
public static class NotificationManager
{
    /// <summary>
    /// When the pending goblin reminder is due, or null when none is pending.
    /// </summary>
    public static DateTime? GoblinNotificationTime { get; private set; }

    public static void SetGoblinNotification(int secondsFromNow)
    {
        GoblinNotificationTime = DateTime.UtcNow.AddSeconds(secondsFromNow);
        Debug.Log("NotificationManager : Goblin reminder due at " + GoblinNotificationTime.Value);
    }

    public static void CancelGoblinNotification()
    {
        GoblinNotificationTime = null;
    }

    /// <summary>
    /// Cancels every pending reminder.
    /// </summary>
    public static void CancelLocalNotifcations()
    {
        GoblinNotificationTime = null;
    }
}

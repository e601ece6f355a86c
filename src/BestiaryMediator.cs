/*
 * Tracks star-gated bestiary unlocks and seen store animals in PlayerPrefs. GetNextUnlock finds
 * entries whose star requirement lies above the last notified star count and at or below the stars
 * owned, adds how many it found to the badge count and returns the highest; PopupNextUnlock then
 * marks the owned stars as notified and shows a popup. Badge changes reach listeners through
 * NotificationUpdate.
 */
using UnityEngine;

public static class BestiaryMediator
{
    public delegate void BestiaryNotificationUpdate(int newAmount);
    public static event BestiaryNotificationUpdate NotificationUpdate = null;
    
    private const string _NOTI_PREF = "BMStarsNoti";
    private const string _AMNT_PREF = "BMNotifAmnt";
    private const string _LAST_SEEN_PREF = "BMLastSeen";
    
    private const string _PPREF_ANIMAL_SEEN = "pprefIsStoreAnimalSeen{0}";
    
    public static int StarsNotified
    {
        get { return PlayerPrefs.GetInt(_NOTI_PREF, 0); }
        private set { PlayerPrefs.SetInt(_NOTI_PREF, value); }
    }

    public static int LastSeen
    {
        get { return PlayerPrefs.GetInt(_LAST_SEEN_PREF, 0); }
        set { PlayerPrefs.SetInt(_LAST_SEEN_PREF, value); }
    }

    public static int StarsOwned
    {
        get { return ParseModule.GameStateController.RetrieveUserTotalStarCount(); }
    }
    
    public static int NotificationAmount
    {
        get { return PlayerPrefs.GetInt(_AMNT_PREF, 0); }
        // Every write, including ResetNotifications setting 0, stores the value and then raises
        // NotificationUpdate with it.
        private set
        {
            PlayerPrefs.SetInt(_AMNT_PREF, value);
            if (NotificationUpdate != null) NotificationUpdate(value);
        }
    }

    /// <summary>
    /// Example: with 10 stars notified, 25 owned and requirements 5, 15, 25, 30, only 15 and 25
    /// qualify, so the badge rises by 2 and the 25 entry is returned; ties keep the first found.
    /// The badge rises on every call, while StarsNotified only advances in PopupNextUnlock.
    /// </summary>
    public static BestiaryEntry GetNextUnlock()
    {
        BestiaryEntry entry = new BestiaryEntry { starRequirement = 0 };
        int start = StarsNotified;
        int end = StarsOwned;
        int count = 0;

        for (int categoryIndex = 0, categoryCount = BestiaryData.GetCategoryCount(); categoryIndex < categoryCount; categoryIndex++)
        {
            for (int entryIndex = 0, entryCount = BestiaryData.GetEntryCount(categoryIndex); entryIndex < entryCount; entryIndex++)
            {
                BestiaryEntry candidate = BestiaryData.GetEntry(categoryIndex, entryIndex);
                // entry must be new and available
                if (candidate.starRequirement <= start || candidate.starRequirement > end) continue;
                count++;
                // find HIGHEST UNLOCKED star thing
                if (candidate.starRequirement <= entry.starRequirement) continue;
                entry = candidate;
            }
        }

        // With no qualifying entry the badge is left unchanged and an entry with requirement -1 is
        // returned.
        if (count <= 0) return new BestiaryEntry { starRequirement = -1 };
        NotificationAmount += count;
        return entry;
    }

    public static void PopupNextUnlock()
    {
        BestiaryEntry entry = GetNextUnlock();
        if (entry.IsInvalid) return;
        StarsNotified = StarsOwned;
        UserInterface.System.PopupMachine.Spawn(new UnlockPopup(entry), false);
    }

    public static void ResetNotifications()
    {
        NotificationAmount = 0;
    }
    
    private static string GetAnimalPref(int animalId)
    {
        return string.Format(_PPREF_ANIMAL_SEEN, animalId);
    }
    
    public static void SetAnimalSeen(int animalId, bool isSeen = true)
    {
        // Seen state is the key's presence, not its stored value, since IsAnimalSeen checks only
        // HasKey.
        string pref = GetAnimalPref(animalId);
        if (isSeen)
        {
            if (!PlayerPrefs.HasKey(pref)) PlayerPrefs.SetInt(pref, 1);
        }
        else
        {
            if (PlayerPrefs.HasKey(pref)) PlayerPrefs.DeleteKey(pref);
        }
    }

    public static bool IsAnimalSeen(int animalId)
    {
        return PlayerPrefs.HasKey(GetAnimalPref(animalId));
    }

    /// <summary>
    /// True for an animal not yet seen that is either purchasable with fiat currency or already
    /// consumed.
    /// </summary>
    public static bool ShowAnimalNotification(Purchasing.AnimalProduct animal)
    {
        return !IsAnimalSeen(animal.UniqueId) &&
               (animal.IsPurchasable(Purchasing.Currency.Fiat) || animal.IsConsumed());
    }
}

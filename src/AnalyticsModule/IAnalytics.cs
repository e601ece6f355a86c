/*
 * Contract for analytics back ends: it records purchases, where reciept and signature default to
 * empty strings, custom valued events, and player gender and birth year.
 */
using GameAnalyticsSDK;
using UnityEngine;

namespace AnalyticsModule
{
    interface IAnalytics
    {
        void Transaction(string currency, int amount, string itemType, string itemId, string cartType, string reciept = "", string signature = "");
        void Event(string customEventName, string eventSubcategory, float eventValue);
        void SetUserInfo(GAGender gender, int birthYear);
    }
}

// Stand-in for the GameAnalytics SDK behind IAnalytics: events are logged, nothing is sent.
using GameAnalyticsSDK;
using UnityEngine;

namespace AnalyticsModule
{
    /// <summary>
    /// The analytics service: writes each transaction, event and user detail to the log.
    /// </summary>
    internal class GameAnalyticsWrapper : IAnalytics
    {
        public void Transaction(string currency, int amount, string itemType, string itemId, string cartType, string reciept = "", string signature = "")
        {
            Debug.Log(string.Format("Analytics transaction: {0} {1} {2} {3} ({4})", amount, currency, itemType, itemId, cartType));
        }

        public void Event(string customEventName, string eventSubcategory, float eventValue)
        {
            Debug.Log(string.Format("Analytics event: {0}:{1} = {2}", customEventName, eventSubcategory, eventValue));
        }

        public void SetUserInfo(GAGender gender, int birthYear)
        {
            Debug.Log(string.Format("Analytics user: {0}, born {1}", gender, birthYear));
        }
    }
}

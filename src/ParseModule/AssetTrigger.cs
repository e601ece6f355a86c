/*
 * Decides whether an asset bundle is needed on this device and reports which condition decided it.
 * A bundle is considered only for the current platform. A durable purchase of its product id wins
 * first. Otherwise its soft or hard trigger strings, written as "name(value)", are parsed into a
 * map and checked one by one against game progress, config, and a set of manual trigger names. The
 * first trigger that is met ends the check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParseModule.LocalData;
using ParseModule.ServerData;
using UnityEngine;
using AssetMetaData = ParseModule.LocalData.AssetMetaData;

namespace ParseModule
{
    public static class AssetTrigger
    {
        public enum TriggerCondition
        {
            Required = 0,
            Manual = 1,
            Purchase = 2,
            QpStars = 3,
            QpLevel = 4,
            QpPacks = 5,
            AdvStars = 6,
            AdvQuest = 7,
            AdvMap = 8,
            Theme = 9,
            Promo = 10,
        }

        /// <summary>
        /// Names raised by game code. A matching manual trigger is consumed when it is checked.
        /// </summary>
        private static HashSet<string> _manualTriggers;

        public static HashSet<string> ManualTriggers
        {
            get { return _manualTriggers ?? (_manualTriggers = new HashSet<string>()); }
            set { _manualTriggers = value; }
        }

        public static bool IsBundleRequired(AssetMetaData assetData, bool softCheck)
        {
            var triggerMet = TriggerCondition.Required;
            var productId = string.Empty;
            // Convenience overload that discards the product id and condition outputs.
            return IsBundleRequired(assetData, softCheck, ref productId, ref triggerMet);
        }

        public static bool IsBundleRequired(AssetMetaData assetData, bool softCheck, ref string productId, ref TriggerCondition triggerMet)
        {
            // Both outputs are reset, but when the result is false, triggerMet holds the condition
            // of the last trigger tried, not a meaningful reason.
            productId = string.Empty;
            triggerMet = TriggerCondition.Required;

            // A bundle not listed for this platform is never required, whatever its triggers.
            if (!assetData.Platforms.Contains(AssetDownloader.GetCurrentPlatform(false)))
                return false;

            var triggers = softCheck ? new List<string>(assetData.SoftTrigger) : new List<string>(assetData.HardTrigger);

            // The product id is reported even when it has not been bought, so callers can still
            // offer the purchase.
            if (!string.IsNullOrEmpty(assetData.ProductId))
            {
                productId = assetData.ProductId;
                if (CheckPurchasedTrigger(assetData.ProductId))
                {
                    triggerMet = TriggerCondition.Purchase;
                    return true;
                }
            }
            // A trigger written without a value gets "0".
            return ValidateTriggers(ExtractTriggerInfo(new List<string>(triggers), "0"), ref triggerMet);
        }

        /// <summary>
        /// Extract trigger and values from trigger string.
        /// </summary>
        private static Dictionary<string, string> ExtractTriggerInfo(List<string> triggers, string defaultVal)
        {
            Dictionary<string, string> triggersWithValues = new Dictionary<string, string>();
            for (int i = 0; i < triggers.Count; i++)
            {
                // Example: "advStars(30)" splits into "advStars" and "30)", then "30" is taken.
                // "manual" has one part, so val is null and becomes "0". "promo()" gives an empty
                // value, which also becomes "0".
                string[] parts = triggers[i].Split(new char[] { '(' });
                string paramname = parts[0];
                string[] splitValue = parts[parts.Length - 1].Split(new char[] { ')' });
                string val = parts.Length > 1 ? splitValue[0] : null;
                if (String.IsNullOrEmpty(val))
                    val = defaultVal;
                // A trigger name that appears twice makes Add throw ArgumentException.
                triggersWithValues.Add(paramname, val);
            }
            return triggersWithValues;
        }


        private static bool ValidateTriggers(Dictionary<string, string> triggers, ref TriggerCondition triggerMet)
        {
            bool result = false;
            // Checks run in dictionary enumeration order and stop at the first one met.
            foreach (var trigger in triggers)
            {
                TriggerCheck(trigger.Key, trigger.Value, ref result, ref triggerMet);
                if (result)
                    break;
            }
            return result;
        }

        private static void TriggerCheck(string trigger, string value, ref bool result, ref TriggerCondition triggerMet)
        {
            // Only the two spellings listed match. Any other name leaves result and triggerMet as
            // they were, so it is ignored. qpPacks sets only the condition and never makes a
            // bundle required.
            switch (trigger)
            {
                case "required": case "Required":
                    result = true;
                    triggerMet = TriggerCondition.Required;
                    break;
                case "manual": case "Manual":
                    result = !string.IsNullOrEmpty(value) && ManualTriggerCheck(value);
                    triggerMet = TriggerCondition.Manual;
                    break;
                case "advStars": case "AdvStars":
                    // Convert.ToInt32 throws FormatException when the value is not numeric, for
                    // example "advStars(x)".
                    result = AdvStarCount(Convert.ToInt32(value));
                    triggerMet = TriggerCondition.AdvStars;
                    break;
                case "qpStars": case "QpStars":
                    result = QpStarCount(Convert.ToInt32(value));
                    triggerMet = TriggerCondition.QpStars;
                    break;
                case "quest": case "Quest":
                    result = QuestCount(Convert.ToInt32(value));
                    triggerMet = TriggerCondition.AdvQuest;
                    break;
                case "map": case "Map":
                    result = MapCount(Convert.ToInt32(value));
                    triggerMet = TriggerCondition.AdvMap;
                    break;
                case "qpPacks": case "QpPacks":
                    triggerMet = TriggerCondition.QpPacks;
                    break;
                case "theme": case "Theme":
                    result = ThemeCheck(Convert.ToInt32(value));
                    triggerMet = TriggerCondition.Theme;
                    break;
                case "promo": case "Promo":
                    result = PromotionCheck(value);
                    triggerMet = TriggerCondition.Promo;
                    break;
            }
        }

        private static bool ManualTriggerCheck(string trigger)
        {
            // A match is removed, so a second check of the same name returns false unless it is
            // raised again. Running a soft and then a hard check therefore consumes it on the
            // first.
            var exists = ManualTriggers.Contains(trigger);

            if (exists)
                ManualTriggers.Remove(trigger);

            return exists;
        }

        private static bool CheckPurchasedTrigger(string productId)
        {
            return WalletController.Wallet.DurablePurchases.Contains(productId);
        }

        private static bool AdvStarCount(int starProgress)
        {
			return GameStateController.RetrieveUserTotalStarCount() >= starProgress;
        }

        private static bool QpStarCount(int starProgress)
        {
            return GameStateController.GetTotalQpStarCount() >= starProgress;
        }

        private static bool QuestCount(int questProgress)
        {
            var progress = GameStateController.GameState.Progress;
            // Compares a single global quest number built from the current map and quest with the
            // threshold.
            return MapConstants.GlobalQuestNumber(progress.map, progress.quest) >= questProgress;
        }

        private static bool MapCount(int mapProgress)
        {
            var progress = GameStateController.GameState.Progress;
            return progress.map >= mapProgress;
        }

        private static bool ThemeCheck(int theme)
        {
            // Needs an exact match with the configured theme number, not a minimum.
            return ConfigController.Config.Theme == theme;
        }

        private static bool PromotionCheck(string promoName)
        {
            return ConfigController.Config.CrossPromotionList.Contains(promoName);
        }
    }
}

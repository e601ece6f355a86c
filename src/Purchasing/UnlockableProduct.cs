/*
 * Base for durable items that either a purchase or game progress can unlock. IsConsumed is true
 * when the wallet's durable purchases hold the id or when any unlock condition is already met.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Purchasing {
    public abstract class UnlockableProduct : StoreProduct {
        protected Dictionary<UnlockCondition, int> _unlockConditions;

        protected UnlockableProduct() {}

        public bool UnlockedViaProgress() {
            // Any single met condition unlocks; an empty set of conditions gives false.
            foreach(KeyValuePair<UnlockCondition, int> condition in _unlockConditions) {
                if(UnlockedViaProgress(condition.Key, condition.Value)) {
                    return true;
                }
            }

            return false;
        }

        public override bool IsConsumed() {
            return ParseModule.WalletController.Wallet.DurablePurchases.Contains(id) || UnlockedViaProgress();
        }

        /// <summary>
        /// Each condition compares progress with value using &gt;=. Map uses the unlocked map
        /// number, Quest uses the global quest number of the unlocked map and quest, and StarsAdv
        /// and StarsQP use the total star counts. None and unknown conditions never unlock, and
        /// Implicit always does. Example: Map with value 3 unlocks once map 3 is reached.
        /// </summary>
        public bool UnlockedViaProgress(UnlockCondition condition, int value) {
            switch (condition) {
            case UnlockCondition.Map:
                return StorageMediator.UnlockedProgress.map >= value;
            case UnlockCondition.Quest:
                LevelData unlockedLevel = StorageMediator.UnlockedProgress;
                return MapConstants.GlobalQuestNumber(unlockedLevel.map, unlockedLevel.quest) >= value;
            case UnlockCondition.StarsAdv:
                return ParseModule.GameStateController.RetrieveUserTotalStarCount() >= value;
            case UnlockCondition.StarsQP:
                return ParseModule.GameStateController.GetTotalQpStarCount() >= value;
            case UnlockCondition.None: 
            default:
                return false;
            case UnlockCondition.Implicit:
                return true;
            }
        }
    }
}

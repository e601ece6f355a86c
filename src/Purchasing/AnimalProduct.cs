/*
 * Unlocks one durable animal, identified by UniqueId, whose asset Animal_{UniqueId} lives in
 * ParseModule.AssetLibrary. Apply registers the animal only when that file is present; otherwise
 * it logs an error and grants nothing. SetTrigger records the durable purchase and adds the id to
 * the manual asset triggers. DownloadAnimal adds the trigger and then either returns the loaded
 * object, calls the plain callback, or starts a download. The sale fields are fixed to no display
 * status, a scale of 1 and no end date.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UserInterface.System;

namespace Purchasing {
    public class AnimalProduct : UnlockableProduct {

        public AnimalProduct(string id, 
                             string name, 
                             Dictionary<Currency, int> prices,
                             int uniqueId,
                             int rarity,
                             int path,
                             Dictionary<UnlockCondition, int> unlockConditions) { 

            this.id = id;
            this.name = name;
            this.prices = prices;
            displayStatus = ProductDisplayStatus.None;
            priceScale = 1.0f;
            saleEndDate = default(DateTime);

            UniqueId = uniqueId;
            Rarity = rarity;
            Path = path;
            // These conditions are what the inherited IsConsumed checks through
            // UnlockedViaProgress.
            _unlockConditions = unlockConditions;
        }

        public int UniqueId { get; private set; }
        public int Rarity { get; private set; }
        public int Path { get; private set; }

        public override void Apply() {
            RegisterAnimal();
        }

        /// <summary>
        /// Adds the animal to the path and achievement state, then records the purchase in the
        /// wallet only if its id is not there yet, so a repeated call adds no duplicate wallet
        /// entry.
        /// </summary>
        void RegisterAnimal() {
            if(!FilesDownloaded()) {
                Debug.LogError(string.Format("Trying to register animal {0}, however animal is not downloaded", id));
                return;
            }

            PathMediator.AddAvailableAnimal(UniqueId);
            AchievementTriggers.UnlockSpecialAnimal(UniqueId);

            if(!ParseModule.WalletController.Wallet.DurablePurchases.Contains(id)) {
                ParseModule.WalletController.AddDurablePurchase(id);
            }
        }

        /// <summary>
        /// The trigger is set first so a later download includes this animal; the popup, and with
        /// it the callback, is skipped while a download is already running.
        /// </summary>
        void DownloadAnimalPopup(System.Action callback) {
            SetTrigger();
            if(!ParseModule.AssetDownloader.isDownloading) {
                PopupMachine.Spawn(new DownloadPopup(callback), false);
            }
        }

        public void SetTrigger() {
            if(!ParseModule.WalletController.Wallet.DurablePurchases.Contains(id)) {
                ParseModule.WalletController.AddDurablePurchase(id);
            }
            ParseModule.AssetTrigger.ManualTriggers.Add(UniqueId.ToString());
        }

        public bool FilesDownloaded() {
            return ParseModule.AssetLibrary.AssetExists(FileName());
        }

        public GameObject GetAnimal() {
            if(!FilesDownloaded()) {
                return null;
            }

            return ParseModule.AssetLibrary.Load<GameObject>(FileName());
        }

        /// <summary>
        /// Outcome order: if the file exists, objCallback gets the loaded object at once. If the
        /// library reports no download required, or a download is running, only callback runs.
        /// Otherwise a download starts, and objCallback gets GetAnimal when it finishes, which is
        /// null if the file is still absent.
        /// </summary>
        public void DownloadAnimal(System.Action<GameObject> objCallback, System.Action callback) {
            ParseModule.AssetTrigger.ManualTriggers.Add(UniqueId.ToString());
            if(FilesDownloaded()) {
                if(objCallback != null) {
                    objCallback(GetAnimal());
                }
            }
            else if(!ParseModule.AssetLibrary.IsDownloadRequired()) {
                if(callback != null) {
                    callback();
                }
            }
            else if(ParseModule.AssetDownloader.isDownloading) {
                if(callback != null) {
                    callback();
                }
            }
            else {
                ParseModule.AssetLibrary.Download(delegate {
                    if(objCallback != null) {
                        objCallback(GetAnimal());
                    }
                });
            }
        }

        /// <summary>
        /// Asset key shared by FilesDownloaded and GetAnimal; UniqueId 12 gives Animal_12.
        /// </summary>
        public string FileName() {
            return string.Format("Animal_{0}", UniqueId);
        }

        public string AnimalName() {
            return I2.Loc.ScriptLocalization.Get(string.Format("ANIMALNAME_{0}", name));
        }

        public string Animal() {
            return I2.Loc.ScriptLocalization.Get(string.Format("ANIMAL_{0}", name));
        }

        public Sprite AnimalHead() {
            return ParseModule.AssetLibrary.Load<Sprite>(string.Format("animalhead_{0}", UniqueId));
        }
    }
}

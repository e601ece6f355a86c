/*
 * A deal that bundles other products. Apply runs each non-animal item at once, then sets triggers
 * for all animals, marks the downloader busy and shows one download popup whose callback applies
 * the animals. IsConsumed treats the keys of the expiration dictionary as rules, and the deal
 * counts as consumed when any one rule holds; the int values are not read. Titles and descriptions
 * come from QPDEALTITLE_ and QPDEALDESC_ keys.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UserInterface.System;

namespace Purchasing {
    public class GroupedProduct : StoreProduct {
        Dictionary<DealExpiration, int> expiration;
        /// <summary>
        /// The constructor replaces this with its argument; Apply returns early when that is null.
        /// </summary>
        readonly List<Product> contents = new List<Product>();

        public GroupedProduct(string id, string name, Dictionary<Currency, int> prices, bool isConsumable, 
                              List<Product> contents, Dictionary<DealExpiration, int> expiration,
                              DateTime? expirationDate = null) {
            this.id = id;
            this.name = name;
            this.prices = prices;
            this.isConsumable = isConsumable;
            this.contents = contents;
            this.expiration = expiration;
            ExpirationDate = expirationDate;
            // No priceScale is set, so it keeps its default of 1 and a Virtual price string is
            // unscaled.
            price = GetPrice(GetDefaultCurrency());
        }

        public DateTime? ExpirationDate { get; private set; }

        public override string GetDisplayName() {
            return ScriptLocalization.Get(string.Format("QPDEALTITLE_{0}", name));
        }

        public override string GetDescription() {
            return ScriptLocalization.Get(string.Format("QPDEALDESC_{0}", name));
        }

        /// <summary>
        /// Example: rules {Never, Time} with ExpirationDate in the past give true through Time; an
        /// empty dictionary gives false.
        /// </summary>
        public override bool IsConsumed() {
            foreach(KeyValuePair<DealExpiration, int> cause in expiration) {
                if(IsConsumed(cause.Key)) {
                    return true;
                }
            }

            return false;
        }

        bool IsConsumed(DealExpiration cause) {
            switch (cause) {
            case DealExpiration.Never: {
                return false;
            }
            // True as soon as one bundled item is consumed; an empty list gives false.
            case DealExpiration.PartiallyOwned: {
                for(int i = 0; i < contents.Count; ++i) {
                    if(contents[i].IsConsumed()) {
                        return true;
                    }
                }
                return false;
            }
            // True only when every item is consumed; an empty list gives true.
            case DealExpiration.Owned: {
                for(int i = 0; i < contents.Count; ++i) {
                    if(!contents[i].IsConsumed()) {
                        return false;
                    }
                }
                return true;
            }
            // A null ExpirationDate means the deal never expires by time.
            case DealExpiration.Time: {
                return ExpirationDate != null && DateTime.UtcNow > ExpirationDate;
            }
            }
            return false;
        }

        public override void Apply() {
            if(contents == null) {
                return;
            }
            List<AnimalProduct> animalProducts = new List<AnimalProduct>();
            for(int i = 0; i < contents.Count; ++i) {
                if(contents[i] is AnimalProduct) {
                    animalProducts.Add(contents[i] as AnimalProduct);
                }
                else {
                    contents[i].Apply();
                }
            }

            if(animalProducts.Count > 0) {
                for(int i = 0; i < animalProducts.Count; ++i) {
                    animalProducts[i].SetTrigger();
                }

                // Setting the flag before the popup makes AnimalProduct.DownloadAnimal take its
                // download-running branch meanwhile.
                ParseModule.AssetDownloader.isDownloading = true;
                // Animals are applied only in the popup callback, because their Apply registers
                // them only once their files exist.
                PopupMachine.Spawn(new DownloadPopup(delegate {
                    for(int i = 0; i < animalProducts.Count; ++i) {
                        animalProducts[i].Apply();
                    }
                }), true);
            }
        }
    }
}

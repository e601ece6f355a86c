/*
 * Holds the store-facing state shared by sale products: a fiat price string, a display status, and
 * a sale window given by priceScale and saleEndDate. Price and GetPrice apply the sale scale only
 * to Virtual prices, and only while OnSale holds. Fiat text comes from the stored string, which
 * SetPrice and UpdateSaleValues write. Store art and icons load by the id with dots turned into
 * underscores.
 */
using System;
using UnityEngine;

namespace Purchasing {
    public abstract class StoreProduct : Product {
        public string price;
        public ProductDisplayStatus displayStatus = ProductDisplayStatus.None;
        public DateTime saleEndDate;
        public float priceScale = 1.0f;

        string _storeArtName = string.Empty;

        protected StoreProduct() {}

        /// <summary>
        /// Computed on first use and then cached; the id pack.acorns.small gives pack_acorns_small.
        /// </summary>
        string _StoreArtName {
            get {
                if(_storeArtName.Length == 0) {
                    _storeArtName = id.Replace('.', '_');
                }

                return _storeArtName;
            }
        }

        public override string GetPrice() {
            return price;
        }

        public virtual string GetDescription() {
            return string.Empty;
        }

        /// <summary>
        /// A sale needs a scale other than 1, either no end date or an end date still ahead in UTC,
        /// and the item not yet consumed.
        /// </summary>
        public bool OnSale() {
            return priceScale != 1f &&
                   (saleEndDate == default(DateTime) || DateTime.UtcNow < saleEndDate) &&
                   !IsConsumed();
        }

        public override int Price(Currency currency) {
            if(!IsPurchasable(currency)) {
                return int.MaxValue;
            }
            if(currency == Currency.Virtual) {
                // Example: 200 virtual at scale 0.75 gives 150 while on sale, and 200 again after
                // saleEndDate passes.
                return OnSale() ? Mathf.RoundToInt(prices[Currency.Virtual] * priceScale) : prices[Currency.Virtual];
            }
            return prices[currency];
        }

        public Sprite GetStoreArt() {
            return ParseModule.AssetLibrary.Load<Sprite>(_StoreArtName);
        }

        /// <summary>
        /// This hides Product.GetPrice(Currency) instead of overriding it, so a call through a
        /// Product reference uses the base rules, where a fiat price still reaches this price
        /// string through the virtual GetPrice(). Here any currency other than ad, Virtual or Fiat
        /// gives empty text.
        /// </summary>
        public string GetPrice(Currency currency) {
            if(!IsPurchasable(currency)) {
                return string.Empty;
            }
            if(currency == Currency.Advertisment) {
                return I2.Loc.ScriptLocalization.Get("GSTORE_WatchAd");
            }
            if(currency == Currency.Virtual) {
                return Price(currency).ToString();
            }
            if(currency == Currency.Fiat) {
                return price;
            }
            return string.Empty;
        }

        /// <summary>
        /// Rebuilds the price string for the default currency, so call it after changing priceScale
        /// or saleEndDate.
        /// </summary>
        public virtual void UpdateSaleValues() {
            price = GetPrice(GetDefaultCurrency());
        }

        public GameObject GetStoreIcon() {
            return ParseModule.AssetLibrary.Load<GameObject>(_StoreArtName);
        }

        public override void SetPrice(string price) {
            this.price = price;
        }
    }
}

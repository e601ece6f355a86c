/*
 * Abstract base of every store item. It holds the id, name and per-currency prices, leaves Apply
 * to subclasses, and derives price text from the chosen currency. GetDefaultCurrency takes the
 * first key that the prices dictionary enumerates, so that key decides which price string the
 * constructors of subclasses store.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

namespace Purchasing {
    public abstract class  Product {
        public string id;
        public string storeId;
        public string name;
        public bool isConsumable;
        public Dictionary<Currency, int> prices;

        public abstract void Apply();

        public Product() {}
        public Product(string id, string name, bool isConsumable, Dictionary<Currency, int> prices) {
            this.id = id;
            this.name = name;
            this.isConsumable = isConsumable;
            this.prices = prices;
        }

        public virtual string GetDisplayName() {
            return I2.Loc.ScriptLocalization.Get(name);
        }

        public virtual string GetProductName() {
            return GetDisplayName();
        }

        public virtual string GetPrice() {
            return string.Empty;
        }

        /// <summary>
        /// Currency.None marks a product with no prices.
        /// </summary>
        public Currency GetDefaultCurrency() {
            if(prices == null || prices.Count == 0) {
                return Currency.None;
            }
            return prices.Keys.FirstOrDefault();
        }

        public virtual bool IsConsumed() {
            return false;
        }

        public bool IsPurchasable(Currency currency) {
            return prices != null && prices.ContainsKey(currency);
        }

        /// <summary>
        /// A currency without a price yields int.MaxValue rather than throwing.
        /// </summary>
        public virtual int Price(Currency currency) {
            if (!IsPurchasable(currency)) {
                return int.MaxValue;
            }
            return prices[currency];
        }

        public virtual GameObject SuccessPopupImage() {
            return null;
        }

        /// <summary>
        /// Order of rules: no price gives empty text, an ad price gives the localized watch-ad
        /// label, Virtual gives the amount as digits, and any other currency falls to the
        /// parameterless GetPrice, which is empty here and the stored string in StoreProduct.
        /// </summary>
        public virtual string GetPrice(Currency currency) {
            if(!IsPurchasable(currency)) {
                return string.Empty;
            }
            if(currency == Currency.Advertisment) {
                return I2.Loc.ScriptLocalization.Get("GSTORE_WatchAd");
            }
            if(currency == Currency.Virtual) {
                return Price(currency).ToString();
            }
            return GetPrice();
        }

        /// <summary>
        /// Loads a prefab from Resources/StoreSuccess; "Hint" loads StoreSuccess/Hint, and null
        /// comes back if it is absent.
        /// </summary>
        protected GameObject LoadSuccessImage(string resource) {
            return Resources.Load<GameObject>(string.Format("StoreSuccess/{0}", resource));
        }

        /// <summary>
        /// No-op here; StoreProduct overrides it to store the price string.
        /// </summary>
        public virtual void SetPrice(string price) {

        }
    }
}

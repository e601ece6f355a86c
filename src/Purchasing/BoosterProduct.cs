/*
 * Base for booster items. The constructor copies id, name, prices and the sale settings, then
 * fills price from the first currency in prices. Display names come from BSTORE_ localization
 * keys.
 */
using System;
using System.Collections.Generic;

namespace Purchasing {
    public abstract class BoosterProduct : StoreProduct {

        public BoosterProduct(string id, 
                              string name, 
                              bool isConsumable,
                              Dictionary<Currency, int> prices,
                              ProductDisplayStatus displayStatus,
                              float priceScale,
                              DateTime saleEndDate) {

            this.id = id;
            this.displayStatus = displayStatus;
            this.name = name;
            this.prices = prices;
            // priceScale and saleEndDate are set before the price string is built, so a Virtual
            // price reflects an active sale; 100 at scale 0.8 gives "80".
            this.priceScale = priceScale;
            this.saleEndDate = saleEndDate;
            if(string.IsNullOrEmpty(price)) {
                price = GetPrice(GetDefaultCurrency());
            }
        }

        public override string GetDisplayName() {
            return I2.Loc.ScriptLocalization.Get(string.Format("BSTORE_{0}", name));
        }
    }
}

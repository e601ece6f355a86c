/*
 * Sells a consumable bundle of acorns. The constructor scales the base amount by priceScale and
 * keeps the unscaled value, so UpdateSaleValues can rescale after priceScale changes. Apply
 * credits the scaled amount to Bank.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Purchasing {
    public class AcornProduct : StoreProduct {
        public int amount;
        /// <summary>
        /// Unscaled amount from the constructor; rescaling always starts from it, so repeated
        /// UpdateSaleValues calls don't compound. Example: 100 with priceScale 1.5 gives 150.
        /// </summary>
        int initialAmount;

        public AcornProduct(string id, int amount, Dictionary<Currency, int> prices, ProductDisplayStatus displayStatus, float priceScale, DateTime saleEndDate) {
            this.id = id;
            initialAmount = amount;
            this.amount = Mathf.RoundToInt(amount * priceScale);
            this.displayStatus = displayStatus;
            // This reads the unscaled parameter, while GetDisplayName and GetProductName read the
            // scaled field.
            name = amount.ToString();
            this.prices = prices;
            // priceScale still has its default of 1 here, so OnSale is false and a Virtual price
            // string is the unscaled amount.
            if(string.IsNullOrEmpty(price)) {
                price = GetPrice(GetDefaultCurrency());
            }
            this.priceScale = priceScale;
            this.saleEndDate = saleEndDate;
            isConsumable = true;
        }

        public override void Apply() {
            Bank.CreditBalance(amount);
        }

        public override string GetDisplayName() {
            return amount.ToString();
        }

        public override string GetProductName() {
            return string.Format("{0} {1}", amount, I2.Loc.ScriptLocalization.Get("GLOBAL_Acorns"));
        }

        public override void UpdateSaleValues() {
            amount = Mathf.RoundToInt(initialAmount * priceScale);
        }

        public override GameObject SuccessPopupImage() {
            return LoadSuccessImage("Acorn");
        }
    }
}

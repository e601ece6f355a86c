/*
 * Booster that sells a number of hints. Apply passes amount with a new BoosterHints to
 * Boosters.BuyBooster, and the display name fills amount into the BSTORE_ localized text as its
 * {0} argument.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Purchasing {
    public class HintsProduct : BoosterProduct {
        public int amount;

        public HintsProduct(string id, string name, Dictionary<Currency, int> prices, int amount, ProductDisplayStatus displayStatus, float sale, 
                            DateTime saleEndDate)
        : base(id, name, false, prices, displayStatus, sale, saleEndDate) {
            this.amount = amount;
        }

        public override string GetDisplayName() {
            return string.Format(I2.Loc.ScriptLocalization.Get(string.Format("BSTORE_{0}", name)), amount);
        }

        public override void Apply() {
            Boosters.BuyBooster(new BoosterHints(), amount);
        }

        public override GameObject SuccessPopupImage() {
            return LoadSuccessImage("Hint");
        }
    }
}

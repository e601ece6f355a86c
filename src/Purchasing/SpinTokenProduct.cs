/*
 * Booster that grants amount spin tokens. Apply passes amount as the count of the SpinToken
 * virtual-good update, where the lives boosters pass 0. The display name fills amount into the
 * BSTORE_ localized text.
 */
using System;
using System.Collections.Generic;

namespace Purchasing {
    public class SpinTokenProduct : BoosterProduct {
        public int amount;

        public SpinTokenProduct(string id, string name, int amount, Dictionary<Currency, int> prices, ProductDisplayStatus displayStatus, 
                                float sale, DateTime saleEndDate)
        : base(id, name, false, prices, displayStatus, sale, saleEndDate) {
            this.amount = amount;
        }

        public override string GetDisplayName() {
            return string.Format(I2.Loc.ScriptLocalization.Get(string.Format("BSTORE_{0}", name)), amount);
        }

        public override void Apply() {
            ParseModule.GameStateController.UpdateVirtualGoods(ParseModule.GameStateController.VirtualGoodType.SpinToken, amount);
        }

        public override UnityEngine.GameObject SuccessPopupImage() {
            return LoadSuccessImage("SpinToken");
        }
    }
}

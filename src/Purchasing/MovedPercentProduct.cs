/*
 * Booster that applies the MovesPercent virtual good. It counts as consumed while
 * GameState.MovesBoost equals 1, which also makes StoreProduct.OnSale return false for it.
 */
using System;
using System.Collections.Generic;

namespace Purchasing {
    public class MovedPercentProduct : BoosterProduct {

        public MovedPercentProduct(string id, string name, Dictionary<Currency, int> prices, ProductDisplayStatus displayStatus, float sale, 
                                   DateTime saleEndDate)
        : base(id, name, true, prices, displayStatus, sale, saleEndDate) { }

        public override void Apply() {
            ParseModule.GameStateController.UpdateVirtualGoods(
                ParseModule.GameStateController.VirtualGoodType.MovesPercent, 0);
        }

        public override bool IsConsumed() {
            return ParseModule.GameStateController.GameState.MovesBoost == 1;
        }

        public override UnityEngine.GameObject SuccessPopupImage() {
            return LoadSuccessImage("MovesPercent");
        }
    }
}

/*
 * Booster whose Apply sends two virtual-good updates with a count of 0: RefillLives first, then
 * UnlimitedLives. Its success popup loads StoreSuccess/UnlimitedLives.
 */
using System;
using System.Collections.Generic;

namespace Purchasing {
    public class UnlimitedLivesProduct : BoosterProduct {

        public UnlimitedLivesProduct(string id, string name, Dictionary<Currency, int> prices, ProductDisplayStatus displayStatus, 
                                     float sale, DateTime saleEndDate)
        : base(id, name, false, prices, displayStatus, sale, saleEndDate) { }

        public override void Apply() {
            ParseModule.GameStateController.UpdateVirtualGoods(ParseModule.GameStateController.VirtualGoodType.RefillLives, 0);
            ParseModule.GameStateController.UpdateVirtualGoods(ParseModule.GameStateController.VirtualGoodType.UnlimitedLives, 0);
        }

        public override UnityEngine.GameObject SuccessPopupImage() {
            return LoadSuccessImage("UnlimitedLives");
        }
    }
}

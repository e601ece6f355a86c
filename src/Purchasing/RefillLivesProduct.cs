/*
 * Booster whose Apply sends a single RefillLives virtual-good update with a count of 0 to
 * GameStateController. Its success popup loads StoreSuccess/RefillLives.
 */
using System;
using System.Collections.Generic;

namespace Purchasing {
    public class RefillLivesProduct : BoosterProduct {

        public RefillLivesProduct(string id, string name, Dictionary<Currency, int> prices, ProductDisplayStatus displayStatus, 
                                  float sale, DateTime saleEndDate)
        : base(id, name, false, prices, displayStatus, sale, saleEndDate) { }

        public override void Apply() {
            ParseModule.GameStateController.UpdateVirtualGoods(ParseModule.GameStateController.VirtualGoodType.RefillLives, 0);
        }

        public override UnityEngine.GameObject SuccessPopupImage() {
            return LoadSuccessImage("RefillLives");
        }
    }
}

/*
 * Booster whose Apply sends two virtual-good updates to GameStateController, Extra3Lives and then
 * RefillLives, each with a count of 0. Its success popup loads the StoreSuccess/ExtraLives
 * resource.
 */
using System;
using System.Collections.Generic;

namespace Purchasing {
    public class ExtraLivesProduct : BoosterProduct {

        public ExtraLivesProduct(string id, string name, Dictionary<Currency, int> prices, ProductDisplayStatus displayStatus, 
                                  float sale, DateTime saleEndDate)
        : base(id, name, false, prices, displayStatus, sale, saleEndDate) { }

        public override void Apply() {
            ParseModule.GameStateController.UpdateVirtualGoods(ParseModule.GameStateController.VirtualGoodType.Extra3Lives, 0);
            ParseModule.GameStateController.UpdateVirtualGoods(ParseModule.GameStateController.VirtualGoodType.RefillLives, 0);
        }

        public override UnityEngine.GameObject SuccessPopupImage() {
            return LoadSuccessImage("ExtraLives");
        }
    }
}

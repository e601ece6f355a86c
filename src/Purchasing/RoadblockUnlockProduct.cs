/*
 * Product that, when applied, tells GameStateController a roadblock was bought. It has no success
 * image, so SuccessPopupImage returns null.
 */
using System.Collections.Generic;

namespace Purchasing {
    public class RoadblockUnlockProduct : Product {

        public RoadblockUnlockProduct(string id, string name, Dictionary<Currency, int> prices)
        : base(id, name, false, prices) { }

        public override void Apply() {
            ParseModule.GameStateController.OnRoadblockBought();
        }
    }
}

/*
 * Pairs a store product id with whether it is consumable; MockStore.Init reads the ids.
 */
namespace Purchasing {
    public struct ProductDefinition {
        public string id;
        public bool isConsumable;

        public ProductDefinition(string id, bool isConsumable) {
            this.id = id;
            this.isConsumable = isConsumable;
        }
    }
}

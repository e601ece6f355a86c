/*
 * IBill implementation for test purchases. Init reports Ready and prices every product at $0.99,
 * Purchase succeeds at once with a fixed receipt, and no durable purchases are reported.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Purchasing {
    internal class MockStore : IBill {
        Dictionary<string, string> _pricedProducts;
        public MockStore() {
        }
        public void Init(List<ProductDefinition> products, System.Action<BillerState, Dictionary<string, string>> callback) {
            Debug.Log("---Using Test Purchases---");
            BillerState result = BillerState.Ready;
            _pricedProducts = new Dictionary<string, string>();
            AddProductsToList(products);
            callback(result, _pricedProducts);
        }
        void AddProductsToList(List<ProductDefinition> products) {
            for(int i = 0; i < products.Count; ++i) {
                // Dictionary.Add throws ArgumentException when two definitions share an id, and
                // Init then never reaches its callback.
                _pricedProducts.Add(products[i].id, "$0.99");
            }
        }
        public void Purchase(string productId, OnPurchased callback) {
            callback(PurchaseResult.Succeeded, "Mock Receipt", string.Empty);
        }
        public string GetCurrencyCode() {
            return "MOCK";
        }
        public List<string> DurablePurchases() {
            return new List<string>();
        }
    }
}

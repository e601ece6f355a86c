using UnityEngine;
using System;
using System.Collections.Generic;
using Unibill;

namespace Purchasing {
	/// <summary>
	/// This is for iOS, android, Amazon and windows market. Not on static web or Facebook.
	/// </summary>
	class UnibillWrapper : IBill {
		
		Action<BillerState, Dictionary<string, string>> initialisationCallBack;
		OnPurchased purchaseCallBack;

		public UnibillWrapper() {
		}

		public void Init(List<ProductDefinition> products, Action<BillerState, Dictionary<string, string>> callback)  {
			initialisationCallBack = callback;
			// Handlers are added on each Init and never removed.
			Unibiller.onBillerReady += onBillerReady;
			Unibiller.onPurchaseFailed += onFailed;
			Unibiller.onPurchaseComplete += onPurchased;
			Unibiller.Initialise( GetProductDefinitions(products) );
		}
		
		List< Unibill.ProductDefinition > GetProductDefinitions( List< ProductDefinition > input ) {
			List< Unibill.ProductDefinition > output = new List<Unibill.ProductDefinition>();
			
			for (int i=0; i < input.Count; i++) {
				PurchaseType pt = (input[i].isConsumable) ? PurchaseType.Consumable : PurchaseType.Non_Consumable;
				output.Add(new Unibill.ProductDefinition(input[i].id, pt) );
			}
			return output;
		}

		void onBillerReady(UnibillState state){
			BillerState bs;
			Dictionary<string, string> productCosts = new Dictionary<string, string>();
			// SUCCESS_WITH_ERRORS also counts as ready. Prices then come from whatever items
			// Unibill lists.
			if (state == UnibillState.SUCCESS || state == UnibillState.SUCCESS_WITH_ERRORS) {
				bs = BillerState.Ready;
				PurchasableItem[] items = Unibiller.AllPurchasableItems;
				for (int i = 0; i < items.Length; i++) {
					// Add throws if two items share an Id.
					productCosts.Add(items[i].Id, items[i].localizedPriceString);
				}
			} else {
				bs = BillerState.Failed;
			}
			initialisationCallBack(bs, productCosts);
			// The callback is cleared so it is used for one report only.
			initialisationCallBack = null;
		}

		public void Purchase(string productId, OnPurchased callback) {
			// Only one purchase callback is held. A new Purchase replaces a pending one, which
			// then never fires.
			purchaseCallBack = callback;
			Unibiller.initiatePurchase ( productId, string.Empty );
		}

		/// <summary>Implementation is iOS only, but it is used when calculating other values</summary>
		/// <returns>ISO you may need conversions</returns>
		public string GetCurrencyCode() {
			PurchasableItem[ ] items = Unibiller.AllPurchasableItems;
			// The first item's currency stands for all items. The result is empty when no items
			// are loaded.
			return ( items == null || items.Length <= 0 ) ?
				string.Empty :
					items[ 0 ].isoCurrencySymbol;
		}
		
		/// <summary>Useful for cross checking manifest/plist product ids.</summary>
		/// <returns>Copies in a natty list</returns>
		public List<string> DurablePurchases () {
			PurchasableItem[] allReadListItems = Unibiller.AllNonConsumablePurchasableItems;
			List<string> outputList = new List<string>();
			for (int i = 0; i < allReadListItems.Length; i++) {
				int purchaseCount = Unibiller.GetPurchaseCount(allReadListItems[i]);
				Debug.Log( string.Format("Product {0} has been purchases {1} times", allReadListItems[i].Id, purchaseCount ) );
				
				// Only non-consumables bought at least once are listed.
				if ( purchaseCount > 0 ) {
					outputList.Add(allReadListItems[i].Id);
				}
			}						
			return outputList;
		}
		
		/// <summary>
		/// Callback for when an Item is purchased.
		/// </summary>
		/// <param name="item">The finalised Item</param>
		void onPurchased(PurchasableItem item) {
			// Events with no pending Purchase callback are dropped.
			if (purchaseCallBack == null) {
				return;
			}
			purchaseCallBack(PurchaseResult.Succeeded, item.receipt, string.Empty);
			// The callback is cleared so one Purchase gets one result.
			purchaseCallBack = null;
		}
		
		/// <summary>Reports back on failure status, with description and message (if applicable)</summary>
		void onFailed(PurchaseFailedEvent item) {
			if (purchaseCallBack == null) {
				return;
			}
			if (item == null) {
				purchaseCallBack(PurchaseResult.Failed, string.Empty, "Returned item was null");
			} else {
				Debug.Log(string.Format("Purchasing {0} Failed - Reason: {1} \n Message: {2}", item.PurchasedItem, item.Reason, item.Message ));
				purchaseCallBack(PurchaseResult.Failed, string.Empty, item.Reason + " " + item.Message );
			}
			purchaseCallBack = null;
		}
	}
}

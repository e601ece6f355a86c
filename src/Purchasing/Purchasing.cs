/*
 * Runs purchases and restores. Store.Purchase picks a Transaction by currency: ad, Fiat, or
 * virtual for any other value. On success it applies the product before the caller's callback and
 * the global OnPurchaseComplete event run, and both run on failure too. Restore maps the
 * platform's durable purchase ids to cached products, records new ones in the wallet and applies
 * them from a download popup's callback.
 */
using System;
using System.Collections.Generic;
using ParseModule;
using UnityEngine;
using UnityEngine.Purchasing;
using UserInterface;

namespace Purchasing
{
	public class Restore
	{
		/// <summary>
		/// The pending list is reset on each call, but a null callback keeps the one stored by an
		/// earlier call; the stored products are applied only from PurchaseApply, which runs as the
		/// popup's callback.
		/// </summary>
		public static void RestorePurchases(Action callback = null)
		{
			_productsToApply = new List<Purchasing.Product>();
			if (callback != null)
			{
				_onRestoreComplete = callback;
			}
			List<string> paidForProducts = Biller.GetDurablePurchases();
			Debug.Log("RestorePurchases -Number of purchases to restore: " + paidForProducts.Count);
			for (int i = 0; i < paidForProducts.Count; i++)
			{
				Debug.Log("RestorePurchases - Durable Purchase: " + paidForProducts[i]);
				var product = ProductList.GetProductFromStoreID(paidForProducts[i]);
				if(product == null)
				{
					Debug.LogError("RestorePurchases - Trying to restore a product that has not been cached: " + paidForProducts[i]);
					continue;
				}
				// Ids already in the wallet are skipped, so they are neither added again nor
				// applied again.
				if (!WalletController.Wallet.DurablePurchases.Contains(product.id))
				{
					Debug.Log("RestorePurchases - Restoring product: " + product.id);
					WalletController.Wallet.DurablePurchases.Add(product.id);
					if(!_productsToApply.Contains(product))
					{
						_productsToApply.Add(product);
					}
				}
			}
			if (AssetLibrary.IsDownloadRequired())
			{
				UserInterface.System.PopupMachine.Spawn(new DownloadPopup(PurchaseApply), true);
			}
		}

		private static void PurchaseApply()
		{
			for (int i = 0; i < _productsToApply.Count; i++)
			{
				_productsToApply[i].Apply();
			}
			if (_onRestoreComplete != null) _onRestoreComplete();
		}

		private static List<Product> _productsToApply;
		private static Action _onRestoreComplete;
	}

	static class Store
	{
		public delegate void PurchaseComplete(PurchaseResult result, Receipt receipt);
		public static event PurchaseComplete OnPurchaseComplete;
		
		public static void Purchase (Product product, Action<PurchaseResult, Receipt> callback = null)
		{
			Purchase(product, product.GetDefaultCurrency(), callback);
		}

		/// <summary>
		/// Apply runs before either callback, so listeners see the product already granted.
		/// </summary>
		public static void Purchase(Product product, Currency currency, Action<PurchaseResult, Receipt> callback = null)
		{
			var transaction = CreateTransaction(currency, product);
			transaction.Purchase((result, receipt) =>
			                     {
				if (result == PurchaseResult.Succeeded)
				{
					product.Apply();
				}
				if (callback != null)
				{
					callback(result, receipt);
				}
				if (OnPurchaseComplete != null)
				{
					OnPurchaseComplete(result, receipt);
				}
			});
		}

		static private Transaction CreateTransaction(Currency currency, Product product)
		{
			switch (currency)
			{
				case Currency.Advertisment:
					return new AdTransaction(product);
				case Currency.Fiat:
					return new FiatTransaction(product);
				default:
					return new VirtualTransaction(product);
			}
		}
	}

	public abstract class Transaction
	{
		protected Transaction (){}

		abstract protected void RecordPurchase(Receipt receipt);
		public abstract void Purchase(Action<PurchaseResult, Receipt> callback);

		public abstract Product Product { get; }
	}
}

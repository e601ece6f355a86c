/*
 * Static access point to the current local user's wallet. It supports reading and writing currency
 * and appending durable purchases and receipts. Every member resolves the wallet through
 * UserController.LocalUser, so it acts on whichever user is current. Currency writes raise
 * CurrencyUpdatedEvent, and the append methods add one to Wallet.Changes themselves.
 */
using System;
using UnityEngine;
using ParseModule.LocalData;

namespace ParseModule
{
	public static class WalletController
	{
		#region Currency

		public delegate void CurrencyUpdate(int newCurrency);
		public static event CurrencyUpdate CurrencyUpdatedEvent;

		/// <summary>
		/// Looked up again on every access rather than cached, so swapping the local user redirects
		/// every call that follows.
		/// </summary>
		public static Wallet Wallet  { get { return UserController.LocalUser.Wallet; } }

		public static int Currency
		{
			get { return Wallet.Currency; }
			set 
			{
				Wallet.Currency = value;

				if (CurrencyUpdatedEvent != null)
				{
					// Passes along what Wallet.Currency returns after the write, and only when at
					// least one handler is subscribed.
					CurrencyUpdatedEvent(Wallet.Currency);
				}
			}
		}

		#endregion
		
		#region Animal & product receipts
		public static void AddDurablePurchase(string product){
			// Safety check to make sure that the purchase has not been recorded yet.
			if(Wallet.DurablePurchases.Contains(product)){
				if(Log.Validate(Log.Type.Wallet, Log.Verbosity.Warning)){
					Debug.LogWarning("A durable product was added that already has been recorded");
				}
				return;
			}

			Wallet.DurablePurchases.Add(product);
			// Bumped by hand because Add on the list goes through no counting setter.
			Wallet.Changes++;
		}
		#endregion

		/// <summary>
		/// Appends without a duplicate check, unlike AddDurablePurchase. Adding the same receipt
		/// twice stores it twice and counts two changes.
		/// </summary>
		public static void AddFiatReceipt(string receipt)
		{
			Wallet.FiatReceipts.Add(receipt);
			Wallet.Changes++;
		}

		public static void AddVirtualReceipt(string receipt)
		{
			Wallet.VirtualReceipts.Add(receipt);
			Wallet.Changes++;
		}
	}
}

/*
 * Holds the purchasing vocabulary. An IBill is set up with product definitions and reports a
 * BillerState plus a string dictionary; each Purchase answers through OnPurchased with a result, a
 * receipt and error text.
 */
using System;
using System.Collections.Generic;

namespace Purchasing
{
	/// <summary>
	/// Succeeded is the zero value, so a default or unassigned PurchaseResult reads as Succeeded.
	/// </summary>
	public enum PurchaseResult
	{
		Succeeded,
		Failed,
		Cancelled
	}
	
	public enum BillerState 
	{ 
		Uninitialised, 
		Loading, 
		Ready,
		Failed
	}

	public enum DealExpiration
	{
		Never,
		PartiallyOwned,
		Owned,
		Time,
	}

	public enum ProductDisplayStatus
	{
		None,
		Popular,
		BestValue
	}

	public enum Currency
	{
		Virtual,
		Fiat,
		Advertisment,
		None
	}

	public delegate void OnPurchased(PurchaseResult result, string receipt, string error);

	interface IBill
	{
		void Init(List<ProductDefinition> products, Action<BillerState, Dictionary<string, string>> callback);

		void Purchase(string productId, OnPurchased callback);

		string GetCurrencyCode();

		List<string> DurablePurchases();
	}

	interface IPurchasable
	{
		Product Product
		{
			get;
			set;
		}
	}
}

/*
 * Local copy of a durable product: ids, name, price and store lists, display mode, price scale,
 * sale end date and unlock conditions. The constructor keeps the caller's lists by reference.
 * Populate copies them from a ServerData.DurableProduct and returns the same instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ParseModule.ServerData;

namespace ParseModule.LocalData
{
	[Serializable]
	public class DurableProduct : IServerProduct
	{
		public DurableProduct()
		{ }

		public DurableProduct(
			string productId,
			string name,
			string secondaryId,
			List<string> prices,
			List<string> stores,
			string displayMode,
			float priceScale,
			DateTime saleEnd,
			List<string> unlock)
		{
			ProductId = productId;
			Name = name;
			SecondaryId = secondaryId;
			DisplayMode = displayMode;
			Prices = prices;
			Stores = stores;
			PriceScale = priceScale;
			SaleEndDate = saleEnd;
			UnlockConditions = unlock;
		}

		public string ProductId { get; set; }
		public string SecondaryId { get; set; }
		public string Name { get; set; }
		public List<string> Prices { get; set; }
		public List<string> Stores { get; set; }
		public string DisplayMode { get; set; }
		public float PriceScale { get; set; }
		public DateTime SaleEndDate { get; set; }

		/// <summary>
		/// A public field rather than a property, unlike the other members.
		/// </summary>
		public List<string> UnlockConditions;

		public DurableProduct Populate(ParseModule.ServerData.DurableProduct serverProduct)
		{
			ProductId =	serverProduct.ProductId;
			SecondaryId =	serverProduct.SecondaryId;
			Name =	serverProduct.Name;
			Prices =	new List<string>(serverProduct.Prices);
			Stores =	new List<string>(serverProduct.Stores);
			DisplayMode =	serverProduct.DisplayMode;
			PriceScale = serverProduct.PriceScale;
			SaleEndDate = serverProduct.SaleEndDate;
			// The only list with a null fallback: a missing server list becomes an empty one.
			// Prices and Stores above throw on null instead.
			UnlockConditions = (serverProduct.UnlockConditions == null) ? new List<string>() : new List<string>(serverProduct.UnlockConditions);
			return this;
		}
	}
}

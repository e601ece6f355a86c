/*
 * Local copy of a consumable product: ids, name, the amount granted, price and store lists, a
 * display mode, a price scale and a sale end date. Populate fills it from a
 * ServerData.ConsumableProduct and returns the same instance. The constructor instead keeps the
 * caller's lists by reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ParseModule.ServerData;

namespace ParseModule.LocalData
{
	[Serializable]
	public class ConsumableProduct : IServerProduct
	{
		public ConsumableProduct()
		{ }

		public ConsumableProduct(
			string productId,
			string secondaryId,
			string name,
			int amount,
			List<string> prices,
			List<string> stores,
			string displayMode,
			float priceScale,
			DateTime saleEnd
			)
		{
			ProductId = productId;
			SecondaryId = secondaryId;
			Amount = amount;
			Name = name;
			DisplayMode = displayMode;
			Prices = prices;
			Stores = stores;
			PriceScale = priceScale;
			SaleEndDate = saleEnd;
		}

		public string ProductId { get; set; }
		public string SecondaryId { get; set; }
		public string Name { get; set; }
		public List<string> Prices { get; set; }
		public List<string> Stores { get; set; }
		public int Amount { get; set; }
		public string DisplayMode { get; set; }
		public float PriceScale { get; set; }
		public DateTime SaleEndDate { get; set; }

		/// <summary>
		/// Prices and Stores are copied into new lists, and a null list there throws. The value
		/// fields, PriceScale and SaleEndDate, are copied by assignment.
		/// </summary>
		public ConsumableProduct Populate(ParseModule.ServerData.ConsumableProduct serverProduct)
		{
			ProductId =	serverProduct.ProductId;
			SecondaryId =	serverProduct.SecondaryId;
			Name =	serverProduct.Name;
			Amount =	serverProduct.Amount;
			Prices =	new List<string>(serverProduct.Prices);
			Stores =	new List<string>(serverProduct.Stores);
			DisplayMode =	serverProduct.DisplayMode;
			PriceScale = serverProduct.PriceScale;
			SaleEndDate = serverProduct.SaleEndDate;
			return this;
		}
	}
}

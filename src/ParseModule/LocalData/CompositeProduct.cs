/*
 * Local copy of a bundle product: ids, name, prices, stores, the contents it groups, sale days and
 * an expiration list. It can be built through the constructor or filled from a
 * ServerData.CompositeProduct with Populate, which returns the same instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ParseModule.ServerData;

namespace ParseModule.LocalData
{
	[Serializable]
	public class CompositeProduct : IServerProduct
	{
		public CompositeProduct()
		{ }

		/// <summary>
		/// The showAfterSale argument is stored in Expiration. Lists are kept by reference rather
		/// than copied.
		/// </summary>
		public CompositeProduct(
			string productId,
			string secondaryId,
			string name,
			List<string> prices,
			List<string> stores,
			List<string> contents,
			List<int> saleDays,
			List<string> showAfterSale
		)
		{
			ProductId = productId;
			SecondaryId = secondaryId;
			Name = name;
			Prices = prices;
			Stores = stores;
			Contents = contents;
			SaleDays = saleDays;
			Expiration = showAfterSale;
		}

		public string ProductId { get; set; }
		public string SecondaryId { get; set; }
		public string Name { get; set; }
		public List<string> Prices { get; set; }
		public List<string> Stores { get; set; }
		public List<string> Contents { get; set; }
		public List<int> SaleDays { get; set; }
		public List<string> Expiration { get; set; }

		/// <summary>
		/// Copies every list into a new one, so this object shares no lists with the server object.
		/// A null list on the server object makes the List constructor throw, since none of them
		/// has a fallback.
		/// </summary>
		public CompositeProduct Populate(ServerData.CompositeProduct serverProduct)
		{
			ProductId = serverProduct.ProductId;
			SecondaryId = serverProduct.SecondaryId;
			Name = serverProduct.Name;
			Prices = new List<string>(serverProduct.Prices);
			Stores = new List<string>(serverProduct.Stores);
			Contents = new List<string>(serverProduct.Contents);
			SaleDays = new List<int>(serverProduct.SaleDays);
			Expiration = new List<string>(serverProduct.Expiration);
			return this;
		}
	}
}

/*
 * Local copy of one animal product as served: ids, name, price and store lists, rarity, path,
 * special-page flag and unlock conditions. It can be built field by field through the constructor
 * or filled from a ServerData.AnimalProduct with Populate, which returns the same instance for
 * chaining.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

namespace ParseModule.LocalData
{
	[Serializable]
	public class AnimalProduct : IServerProduct
	{
		public AnimalProduct()
		{}

		/// <summary>
		/// Keeps the given lists by reference, so later edits to the caller's lists show up here.
		/// </summary>
		public AnimalProduct(
			string productId,
			string name,
			string secondaryId,
			List<string> prices,
			List<string> stores,
			int uniqueId,
			int rarity,
			int path,
			bool showOnSpecialPage,
			List<string> unlockConditions
		)
		{
			ProductId = productId;
			Name = name;
			SecondaryId = secondaryId;
			Prices = prices;
			Stores = stores;
			UniqueId = uniqueId;
			Rarity = rarity;
			Path = path;
			ShowOnSpecialPage = showOnSpecialPage;
			UnlockConditions = unlockConditions;
		}

		public string ProductId { get; set; }
		public string SecondaryId { get; set; }
		public string Name { get; set; }
		public List<string> Prices { get; set; }
		public List<string> Stores { get; set; }
		public int UniqueId { get; set; }
		public int Rarity { get; set; }
		public int Path { get; set; }
		public bool ShowOnSpecialPage { get; set; }
		public List<string> UnlockConditions { get; set; }

		/// <summary>
		/// Each list goes through new List&lt;string&gt;(...), so this object gets its own copies
		/// and later server-side edits do not reach it. A null Prices, Stores or UnlockConditions
		/// on the server object makes that constructor throw, since none of them has a fallback
		/// here.
		/// </summary>
		public AnimalProduct Populate(ServerData.AnimalProduct serverProduct)
		{
			ProductId = serverProduct.ProductId;
			SecondaryId = serverProduct.SecondaryId;
			Name = serverProduct.Name;
			Prices = new List<string>(serverProduct.Prices);
			Stores = new List<string>(serverProduct.Stores);
			UniqueId = serverProduct.UniqueId;
			Rarity = serverProduct.Rarity;
			Path = serverProduct.Path;
			ShowOnSpecialPage = serverProduct.ShowOnSpecialPage;
			UnlockConditions = new List<string>(serverProduct.UnlockConditions);
			return this;
		}
	}
}

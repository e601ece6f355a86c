/*
 * Serializable holder for a virtual product: id, price, name, display type, store and order.
 */
using UnityEngine;
using System;

namespace ParseModule.LocalData
{
	[Serializable]
	public class VirtualProduct 
	{
		public VirtualProduct()
		{ }

		/// <summary>
		/// The parameter order differs from the property order, with store first and productId
		/// fifth, so call sites must follow this order.
		/// </summary>
		public VirtualProduct(
			string store,
			string displayType,
			string name,
			int price,
			string productId,
			int order
		)
		{
			ProductId = productId;
			Price = price;
			Name = name;
			DisplayType = displayType;
			Store = store;
			Order = order;
		}

		public string ProductId { get; set; }
		public int Price { get; set; }
		public string Name { get; set; }
		public string DisplayType { get; set; }
		public string Store { get; set; }
		public int Order { get; set; }
	}
}

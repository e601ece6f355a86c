/*
 * Serializable holder for a fiat product's id, amount, display type and order.
 */
using UnityEngine;
using System;

namespace ParseModule.LocalData
{
	[Serializable]
	public class FiatProduct 
	{
		public FiatProduct()
		{ }
		
		public FiatProduct(string productId, int amount, string displayType, int order)
		{
			DisplayType = displayType;
			Amount = amount;
			ProductId = productId;
			Order = order;
		}

		public string ProductId { get; set; }
		public int Amount { get; set; }
		public string DisplayType { get; set; }
		public int Order { get; set; }
	}
}

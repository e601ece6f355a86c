/*
 * Records a purchase attempt, stamping the UTC time, app version and network reachability
 * statistics when it is constructed.
 */
using System;

namespace Purchasing
{
	public struct Receipt
	{
		public string productId;
		public DateTime datePurchased;
		public string price;
		public Currency currency;
		public string versionAtPurchase;
		public string error;
		public int failedPings;
		public float averagePing;
		public string storeReciept;

		public Receipt(string id, string price, Currency currency, string error = "", string storeReciept = "")
		{
			productId = id;
			this.price = price;
			this.currency = currency;
			versionAtPurchase = Version.GetVersionInfo().version;
			datePurchased = DateTime.UtcNow;
			this.error = error;
			// Reachability counters are copied as they stand at construction time.
			failedPings = Reachability.FailChecks;
			averagePing = Reachability.AverageTime;
			this.storeReciept = storeReciept;
		}
	}
}

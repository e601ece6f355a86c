using System;
using System.Collections.Generic;
using UnityEngine;

namespace ParseModule.LocalData
{
	/// <summary>
	/// The local user's acorns and purchase records; the currency setter bumps Changes, the lists
	/// are counted by WalletController when it adds to them.
	/// </summary>
	[Serializable]
	public class Wallet
	{
		[SerializeField]
		private int _currency;
		[SerializeField]
		private HashSet<string> _durablePurchases;
		[SerializeField]
		private List<string> _fiatReceipts;
		[SerializeField]
		private List<string> _virtualReceipts;

		[SerializeField]
		private int _changes;

		public Wallet()
		{ }

		public int Currency
		{
			get { return _currency; }
			set
			{
				Changes++;
				_currency = value;
			}
		}

		public HashSet<string> DurablePurchases
		{
			get { return _durablePurchases; }
			set { _durablePurchases = value; }
		}

		public List<string> FiatReceipts
		{
			get { return _fiatReceipts; }
			set { _fiatReceipts = value; }
		}

		public List<string> VirtualReceipts
		{
			get { return _virtualReceipts; }
			set { _virtualReceipts = value; }
		}

		public int Changes
		{
			get
			{
				return _changes;
			}
			set
			{
				_changes = value;
			}
		}

		/// <summary>
		/// Null server lists become empty ones; the currency setter bumps Changes once per populate.
		/// </summary>
		public Wallet Populate(ServerData.Wallet serverWallet)
		{
			Currency = serverWallet.Currency;
			DurablePurchases = (serverWallet.DurablePurchases != null) ? new HashSet<string>(serverWallet.DurablePurchases) : new HashSet<string>();
			FiatReceipts = (serverWallet.FiatReceipts != null) ? new List<string>(serverWallet.FiatReceipts) : new List<string>();
			VirtualReceipts = (serverWallet.VirtualReceipts != null) ? new List<string>(serverWallet.VirtualReceipts) : new List<string>();
			return this;
		}
	}
}

/*
 * Serializable support record for a user: failed purchase ids, a failed ping count, the average
 * ping time and device list. Every setter adds one to Changes, including the list setters, but an
 * Add on an existing list goes uncounted. Populate fills the record from a ServerData.Support and
 * returns it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ParseModule.LocalData
{
	[Serializable]
	public class Support
	{
		[SerializeField]
		private List<string> _failedPurchases;
		[SerializeField]
		private int _failedPings;
		[SerializeField]
		private float _averagePingTime;
		[SerializeField]
		private List<string> _devices;

		[SerializeField]
		private int _changes;

		public Support()
		{ }

		public List<string> FailedPurchases
		{
			get { return _failedPurchases; }
			set
			{
				Changes++;
				_failedPurchases = value;
			}
		}
			
		public int FailedPings
		{
			get { return _failedPings; }
			set
			{
				Changes++;
				_failedPings = value;
			}
		}

		public float AveragePingTime
		{
			get { return _averagePingTime; }
			set
			{
				Changes++;
				_averagePingTime = value;
			}
		}

		public List<string> Devices
		{
			get { return _devices; }
			set
			{
				Changes++;
				_devices = value;
			}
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
		/// All four setters count, so each call adds 4 to Changes. Null server lists become empty
		/// lists, and non-null ones are copied.
		/// </summary>
		public Support Populate(ServerData.Support serverSupport)
		{
			FailedPurchases = (serverSupport.FailedPurchases != null) ? new List<string>(serverSupport.FailedPurchases) : new List<string>();
			FailedPings = serverSupport.FailedPings;
			AveragePingTime = serverSupport.AveragePingTime;
			Devices = (serverSupport.Devices != null) ? new List<string>(serverSupport.Devices) : new List<string>();
			return this;
		}
	}
}

/*
 * Serializable holder for a single lastUpdate timestamp, set directly or by constructor.
 */
using System;

namespace ParseModule
{
	[Serializable]
	public class AssetDownloaderData
	{
		public DateTime lastUpdate;

		public AssetDownloaderData() {}

		public AssetDownloaderData(DateTime newlastUpdate)
		{
			lastUpdate = newlastUpdate;
		}
	}
}

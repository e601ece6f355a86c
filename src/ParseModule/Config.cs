using System.Collections.Generic;
using System.Linq;
using Parse;

namespace ParseModule
{
	/// <summary>
	/// The remote settings, read from the last retrieved ParseConfig; until one is retrieved, or
	/// for a key it lacks, a setting reads as its default.
	/// </summary>
	public class Config
	{
		public ParseConfig ParseConfig { get; set; }

		/// <summary>
		/// Hours between config fetches.
		/// </summary>
		public double ConfigRefreshInterval { get { return Get("ConfigRefreshInterval", 12.0); } }

		/// <summary>
		/// The newest binary in the stores; older builds are asked to update.
		/// </summary>
		public string BinaryVersion { get { return Get<string>("BinaryVersion", null); } }

		public string StoreUrl { get { return Get("StoreUrl", string.Empty); } }

		/// <summary>
		/// Address of the bundle file server, before the platform folder.
		/// </summary>
		public string FileServerPrefix { get { return Get("FileServerPrefix", string.Empty); } }

		public int Theme { get { return Get("Theme", 0); } }

		public List<string> CrossPromotionList { get { return Get<IList<object>>("CrossPromotionList", new List<object>()).Select(o => o.ToString()).ToList(); } }

		/// <summary>
		/// Seconds between unforced saves of the user to the server.
		/// </summary>
		public double UserSaveInterval { get { return Get("UserSaveInterval", 300.0); } }

		/// <summary>
		/// Seconds between fetches of the friends' progress on one map.
		/// </summary>
		public float FriendProgressPollRate { get { return Get("FriendProgressPollRate", 60f); } }

		/// <summary>
		/// Percentage of users whose level analytics are recorded.
		/// </summary>
		public int AnalyticsAllocation { get { return Get("AnalyticsAllocation", 0); } }

		/// <summary>
		/// A video ad is offered every this many map visits.
		/// </summary>
		public int AdvVideoAdFreq { get { return Get("AdvVideoAdFreq", 3); } }

		private T Get<T>(string key, T fallback)
		{
			T value;
			return ParseConfig != null && ParseConfig.TryGetValue(key, out value) ? value : fallback;
		}
	}
}

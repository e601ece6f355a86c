/*
 * Plain holder for one announcement: id, priority, target platforms, title and text, a full-screen
 * and a pop-up texture, a link, and a unit with an amount. It is filled either by the
 * parameterised constructor or field by field.
 */
using System.Collections.Generic;

namespace ParseModule.LocalData
{
	public class Announcement
	{
		public string id;
		public int priority;
		public List<string> platforms;

		public string title;
		public string textInfo;
		public UnityEngine.Texture2D fullScreen;
		public UnityEngine.Texture2D popImage;

		public string url;

		public string unit;
		public int amount;

		public Announcement() {}

		/// <summary>
		/// Stores the platforms list and both textures by reference, without copying them.
		/// </summary>
		public Announcement(
			string obId,
			int obPriority,
			List<string> obPlatforms,
			string obTitle,
			string obTextInfo,
			UnityEngine.Texture2D obFull,
			UnityEngine.Texture2D obPop,
			string obUrl,
			string obUnit,
			int obAmount)
		{
			id = obId;
			priority = obPriority;
			platforms = obPlatforms;
			title = obTitle;
			textInfo = obTextInfo;
			fullScreen = obFull;
			popImage = obPop;
			url = obUrl;
			unit = obUnit;
			amount = obAmount;
		}
	}
}

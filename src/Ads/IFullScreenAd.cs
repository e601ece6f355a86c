/**
 *	This interface is the foundation of our ad logic, different services can extend
 *	for the core logic functions.
 */

using UnityEngine;

namespace Ads
{
	public interface IFullScreenAd {

		#region variables
        //Events listened for to do custom functions, if required by the player.
		event Notification OnAdOpened;
		/// <summary>
		/// ShowAd's callback defaults to null. A caller that passes none gets no AdResult and
		/// learns of closing only through OnAdClosed.
		/// </summary>
		event Notification OnAdClosed;
        #endregion

        /// <summary>
        /// Init must have run first, as its summary requires.
        /// </summary>
        bool IsAvailable();

        /// <summary>
        /// Initialises the ad prompt with Unity, required prior to use.
        /// </summary>
        /// <param name="adId">Identifier used as placement in Unity website.</param>
        void Init(string adId);

		/// <summary>
		/// For showing ads, uses callback and optional boolean for rewarded ads
        /// Commonly gives specific in game rewards, can use AdResult to check how to proceed.
		/// </summary>
		/// <param name="callback">Details the state of the game and ad.</param>
		/// <param name="incentivised">If true - attached to a specific in-game reward/reason.</param>
		void ShowAd(System.Action<AdResult> callback = null, bool incentivised = false);
	}
}

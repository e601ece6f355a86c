/*
 * Combines sign-in and friends with invitable friends, profile fields, profile pictures, posts,
 * photo posts, requests and page likes. Most callbacks are optional parameters that default to
 * null, so a caller may omit them and get no result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SocialModule.Network
{
	public interface ISocialNetwork : IAuthenticate, ISocialService
	{
		ISocialUser[] InvitableFriends { get; }

		PictureDimentions PictureDimentions { get; }

		string Birthday { get; }

		string Gender { get; }

		string NetworkName { get; }

		void RetrieveProfilePicture(string id, Action<Result, Texture2D> callback = null);

		/// <summary>
		/// Every argument is optional, defaulting to empty strings or null, so callers usually pass
		/// only the ones they need by name.
		/// </summary>
		void Post(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", 
		          string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, Action<Result> callback = null);

		/// <summary>
		/// Unlike Post, the callback comes before the optional toId, which defaults to "me".
		/// </summary>
		void PostPhoto(byte[] image, string imageName, string message, Action<Result> callback = null, string toId = "me");

		/// <summary>
		/// SendRequest targets one recipient string and SendGroupRequest an array; both report a
		/// Result and a bool.
		/// </summary>
		void SendRequest(string message, string to, string title = "", Action<Result, bool> callback = null);

		void SendGroupRequest(string message, string[] toArr, string title = "", Action<Result, bool> callback = null);

		void RetrieveInvitableFriends(Action<Result, ISocialUser[]> callback);

		void LikesPage(string pageId, Action<Result, bool> callback);
	}
}

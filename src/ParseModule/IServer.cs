/*
 * Declares the internal contract for server work: user accounts, stored objects, announcements,
 * Facebook sign-in, server-side function calls and configuration. Most operations return nothing
 * and pass their outcome to a callback typed as ServerResult. The bare ServerResult carries only
 * the outcome, while the generic form also carries a typed value. Only FetchCurrentUser,
 * IsUserLoggedIn, IsLinkedWithFacebook and FetchConfig answer directly.
 */
using ParseModule.ServerData;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Parse;

namespace ParseModule
{
	internal interface IServer
	{
		void FetchUser(string username, Action<ServerResult<User>> callback);

		void DeleteUser (string username, Action<ServerResult> callback);

		/// <summary>
		/// T1 is the type of the value sent with className and param, and T2, which must be a
		/// ParseObject type, is what the callback receives.
		/// </summary>
		void FetchObject<T1, T2> (string className, string param, T1 value, Action<ServerResult<T2>> callback) where T2 : ParseObject;

		/// <summary>
		/// Takes a list of T1 values instead of one, and the callback gets an IList of T2.
		/// </summary>
		void FetchObjects<T1, T2> (string className, string param, List<T1> value, Action<ServerResult<IList<T2>>> callback) where T2 : ParseObject;

		/// <summary>
		/// Reports an int count through the callback rather than the objects themselves.
		/// </summary>
		void CountObject<T> (string className, string param, T value, Action<ServerResult<int>> callback);

		/// <summary>
		/// This overload takes no callback, so the caller never learns the outcome; use the next
		/// overload when success or failure matters.
		/// </summary>
		void SaveObject (ParseObject parseObject);

		void SaveObject (ParseObject parseObject, Action<ServerResult> callback);

		void FetchAnnouncement(List<string> seenAnnouncements, string currentPlatform, Action<ServerResult<Announcement>> callback);
		
		/// <summary>
		/// SaveUser follows the same pattern as SaveObject: one overload without a callback and one
		/// with.
		/// </summary>
		void SaveUser(ParseUser serverUser);

		void SaveUser(ParseUser serverUser, Action<ServerResult> callback);

		/// <summary>
		/// Returns at once, unlike the callback-based Login, SignUp and Fetch calls.
		/// </summary>
		User FetchCurrentUser();
        
		void Login (string username, string password, Action<ServerResult> callback);

		void Logout (Action<ServerResult> callback);

		void SignUp (ParseUser serverUser, Action<ServerResult> callback);

		/// <summary>
		/// Takes no callback, so a caller cannot learn whether the request went through.
		/// </summary>
		void RequestPasswordReset (string email);

		bool IsUserLoggedIn ();
		
		/// <summary>
		/// LoginWithFacebook and SignUpWithFacebook take the same three values: user id, access
		/// token and token expiry time.
		/// </summary>
		void LoginWithFacebook(string userId, string accessToken, DateTime accessTokenExpiry, Action<ServerResult> callback);

		void SignUpWithFacebook(string userId, string accessToken, DateTime accessTokenExpiry, Action<ServerResult> callback);
				
		bool IsLinkedWithFacebook(ParseUser serverUser);
		
		void LinkFacebookWithUser(ParseUser serverUser, string userId, string accessToken, DateTime accessTokenExpiry, Action<ServerResult> callback);
		
		void UnLinkFacebookWithUser(ParseUser serverUser, Action<ServerResult> callback);
	
		/// <summary>
		/// The CloudCall overloads differ only in the callback's result type, so the compiler
		/// chooses one from the delegate type passed. For example, an
		/// Action&lt;ServerResult&lt;int&gt;&gt; selects the int overload, while an untyped lambda
		/// may match several overloads and then needs its parameter type written out.
		/// </summary>
		void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult> callback);

		void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<int>> callback);

		void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<float>> callback);

		void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<string>> callback);

		void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<DateTime>> callback);

		void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<User>> callback);

		void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<IList<byte[]>>> callback);

		void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<ParseObject>> callback);
				
		void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<Announcement>> callback);
				
		void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<IList<int>>> callback);
		
		void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<IList<string>>> callback);
		
		void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<IList<IList<IList<IList<float>>>>>> callback);
		
		void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<IList<DurableProduct>>> callback);
		
		void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<IList<ConsumableProduct>>> callback);   
		
		void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<IList<CompositeProduct>>> callback);
		
		void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<IList<AnimalProduct>>> callback);
		
		void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<IList<AssetMetaData>>> callback);

		/// <summary>
		/// FetchConfig returns a config directly, whereas RetrieveConfig hands one to a plain
		/// Action&lt;ParseConfig&gt;, so its callback gets no ServerResult status.
		/// </summary>
		ParseConfig FetchConfig();

		void RetrieveConfig(Action<ParseConfig> callback);
	}
}

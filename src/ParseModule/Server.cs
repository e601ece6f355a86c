using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Parse;
using UnityEngine;

namespace ParseModule
{
	/// <summary>
	/// Static entry point for every backend call; each call goes to one IServer, the Parse
	/// implementation, created on first use.
	/// </summary>
	public static class Server
	{
		private static IServer _serverInterface;

		private static IServer ServerInterface
		{
			get { return _serverInterface ?? (_serverInterface = new ParseWrapper()); }
		}

		#region User
		public static bool IsUserLoggedIn()
		{
			return ServerInterface.IsUserLoggedIn();
		}

		public static ServerData.User FetchCurrentUser()
		{
			return ServerInterface.FetchCurrentUser();
		}

		public static void FetchUser(string username, Action<ServerResult<ServerData.User>> callback)
		{
			ServerInterface.FetchUser(username, callback);
		}

		public static void Login(string username, string password, Action<ServerResult> callback)
		{
			ServerInterface.Login(username, password, callback);
		}

		public static void Logout(Action<ServerResult> callback = null)
		{
			ServerInterface.Logout(callback);
		}

		public static void SignUp(ParseUser serverUser, Action<ServerResult> callback)
		{
			ServerInterface.SignUp(serverUser, callback);
		}

		public static void SaveUser(ParseUser serverUser)
		{
			ServerInterface.SaveUser(serverUser);
		}

		public static void SaveUser(ParseUser serverUser, Action<ServerResult> callback)
		{
			ServerInterface.SaveUser(serverUser, callback);
		}
		#endregion

		#region Facebook
		public static bool IsLinkedWithFacebook(ParseUser serverUser)
		{
			return ServerInterface.IsLinkedWithFacebook(serverUser);
		}

		public static void LinkFacebookWithUser(ParseUser serverUser, string userId, string accessToken, DateTime accessTokenExpiry, Action<ServerResult> callback)
		{
			ServerInterface.LinkFacebookWithUser(serverUser, userId, accessToken, accessTokenExpiry, callback);
		}

		public static void LoginWithFacebook(string userId, string accessToken, DateTime accessTokenExpiry, Action<ServerResult> callback)
		{
			ServerInterface.LoginWithFacebook(userId, accessToken, accessTokenExpiry, callback);
		}
		#endregion

		#region Objects
		public static void FetchObject<T1, T2>(string className, string param, T1 value, Action<ServerResult<T2>> callback) where T2 : ParseObject
		{
			ServerInterface.FetchObject(className, param, value, callback);
		}

		public static void SaveObject(ParseObject parseObject, Action<ServerResult> callback)
		{
			ServerInterface.SaveObject(parseObject, callback);
		}

		public static void FetchAnnouncement(List<string> seenAnnouncements, string currentPlatform, Action<ServerResult<ServerData.Announcement>> callback)
		{
			ServerInterface.FetchAnnouncement(seenAnnouncements, currentPlatform, callback);
		}

		public static void RetrieveConfig(Action<ParseConfig> callback)
		{
			ServerInterface.RetrieveConfig(callback);
		}
		#endregion

		#region Cloud
		/// <summary>
		/// A cloud function whose reply carries no payload; only success or failure comes back.
		/// </summary>
		public static void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult> callback)
		{
			ServerInterface.CloudCall(functionName, dict, callback);
		}

		/// <summary>
		/// A cloud function whose reply decodes to T, handed to the IServer overload for that type.
		/// T = ServerResult means the reply carries no payload.
		/// </summary>
		public static void CloudCall<T>(string functionName, IDictionary<string, object> dict, Action<ServerResult<T>> callback)
		{
			if (typeof(T) == typeof(ServerResult))
			{
				ServerInterface.CloudCall(functionName, dict, (ServerResult result) =>
					callback(new ServerResult<T> { isSuccessful = result.isSuccessful, error = result.error }));
				return;
			}
			MethodInfo overload = typeof(IServer).GetMethods().First(m => m.Name == "CloudCall" && !m.IsGenericMethod
				&& m.GetParameters()[2].ParameterType == typeof(Action<ServerResult<T>>));
			overload.Invoke(ServerInterface, new object[] { functionName, dict, callback });
		}
		#endregion

		#region Errors
		/// <summary>
		/// The error text of a failed call: the server's message when it answered, else the
		/// first inner exception's.
		/// </summary>
		public static string ValidateException(AggregateException exception)
		{
			if (exception == null)
				return "Unknown error";
			Exception inner = exception.Flatten().InnerExceptions.FirstOrDefault();
			ParseException parseException = inner as ParseException;
			if (parseException != null)
				return parseException.Code + ": " + parseException.Message;
			return inner != null ? inner.Message : exception.Message;
		}

		/// <summary>
		/// Reports a failed call's exception in the log.
		/// </summary>
		public static void Exception(AggregateException exception)
		{
			if (Log.Validate(Log.Type.Server, Log.Verbosity.Error))
				Debug.LogError("Server Exception : " + ValidateException(exception));
		}
		#endregion
	}
}

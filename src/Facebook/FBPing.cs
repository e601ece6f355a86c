/*
 * Checks whether a fixed remote host can be reached. It first consults Unity's network
 * reachability, then resolves the host name by DNS, and finally pings with a two second timeout.
 * The DNS lookup runs asynchronously while the calling thread polls. The resolved address is kept
 * in a static field that both the callback and the polling loop read. The singleton instance and
 * the ping object are each created on first use.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace Facebook
{
	public class FBPing
	{
		private const string _SERVER_HOST_NAME = "integrated-plugin-canvas-rsrc.fbsbx.com";
		private const float _TIME_OUT = 2f;

		private static FBPing _instance;
		public static FBPing Instance
		{
			get { return _instance ?? (_instance = new FBPing()); }
		}

		private static string _serverIpAddress;
		private static IPing _ping;
		private static IPing Ping
		{
			get { return _ping ?? (_ping = UnityPing.Spawn()); }
		}

		public static string LastError { get; private set; }

		public static bool IsReachable
		{
			get
			{
				switch (Application.internetReachability)
				{
					case NetworkReachability.ReachableViaCarrierDataNetwork:
					case NetworkReachability.ReachableViaLocalAreaNetwork:
						// The ping runs only when the lookup produced an address; otherwise
						// control breaks out of the switch and the property returns false.
						if (Instance.GetHostEntry())
						{
							return Ping.PingSync(_TIME_OUT);
						}
						break;
					// Reachability states other than the three listed also fall through to false,
					// without logging.
					case NetworkReachability.NotReachable:
						if (Log.Validate(Log.Type.Server, Log.Verbosity.Warning))
						{
							Debug.LogWarning("FBPing : Facebook Not Reachable");
						}
						break;
				}
				return false;
			}
		}

		private bool GetHostEntry()
		{
			try
			{
				bool forceStop = false;
				// The callback runs on another thread. A failed or empty lookup sets forceStop so
				// the wait loop ends early instead of sleeping out the whole timeout.
				Dns.BeginGetHostEntry(_SERVER_HOST_NAME, result =>
				{
					IPHostEntry h = null;
					try
					{
						h = Dns.EndGetHostEntry(result);
					}
					catch (Exception e)
					{
						LastError = e.ToString();
					}
					if (h == null || h.AddressList == null || h.AddressList.Length < 1)
					{
						Debug.Log("FBPing : GetHostEntry - ForceStop");
						forceStop = true;
						return;
					}

					// Only the first address in the list is kept.
					_serverIpAddress = h.AddressList[0].ToString();
					Debug.LogWarning("FBPing : Server IP Address = " + _serverIpAddress);
				}, new object());

				// Manual time out
				float time = 0f;
				// Polls in 200 ms steps until an address arrives, the lookup fails, or 2f * 1000 =
				// 2000 ms of sleep have been counted, which allows at most 10 sleeps.
				while (string.IsNullOrEmpty(_serverIpAddress) && time < (_TIME_OUT * 1000f) && !forceStop)
				{
					time += 200f;
					Thread.Sleep(200);
				}
			}
			catch (SocketException e)
			{
				if (Log.Validate(Log.Type.Server, Log.Verbosity.Error))
				{
					Debug.LogWarning("Reachability : Exception: " + e);
				}
				LastError = e.ToString();
			}
			catch (Exception e)
			{
				if (Log.Validate(Log.Type.Server, Log.Verbosity.Error))
				{
					Debug.LogWarning("Reachability : Exception: " + e);
				}
				LastError = e.ToString();
			}

			// The result depends only on whether the shared address field is set when waiting
			// stops.
			return !string.IsNullOrEmpty(_serverIpAddress);
		}
	}
}

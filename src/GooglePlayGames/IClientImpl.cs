/*
 * Internal contract that creates a TokenClient for a player ID, fetches PlayerStats for a native
 * client pointer with a status code by callback, and builds a PlatformConfiguration.
 */
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;
using System;

namespace GooglePlayGames {
    internal interface IClientImpl {
        TokenClient CreateTokenClient(string playerId, bool reset);

        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);

        PlatformConfiguration CreatePlatformConfiguration();

    }
}

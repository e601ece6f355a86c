/*
 * Internal token contract: it gives the email synchronously or by callback, the access token
 * synchronously, and the ID token for a server client ID by callback, and it sets a rationale
 * string.
 */
using GooglePlayGames.BasicApi;
using System;

namespace GooglePlayGames {
    internal interface TokenClient {

        string GetEmail();

        void GetEmail(Action<CommonStatusCodes, string> callback);

        string GetAccessToken();

        void GetIdToken(string serverClientId, Action<string> idTokenCallback);

        void SetRationale(string rationale);
    }
}

/*
 * Wraps the server login call so callers receive only whether it succeeded; Login is static, so no
 * instance is needed.
 */
using System;

using ParseModule.LocalData;
using ParseModule.ServerData;

namespace ParseModule.Support
{
    public class LoginController
    {
        public LoginController() { }

        public static void Login (string username, string password, Action<bool> callback)
        {
            Server.Login(username, password,  (result) =>
             {
                 callback(result.isSuccessful);
             });
        }
    }
}

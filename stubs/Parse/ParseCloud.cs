// Stand-in for the Parse SDK's ParseCloud: the game's cloud code is not rebuilt, so every function is unknown to the server.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
    /// <summary>
    /// Calls cloud functions. The local server defines none, so every call fails as a Parse server
    /// without the function answers: ScriptFailed (141), "Invalid function: \"name\"".
    /// </summary>
    public static class ParseCloud
    {
        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
        {
            return Task.FromException<T>(new ParseException(ParseException.ErrorCode.ScriptFailed, "Invalid function: \"" + name + "\""));
        }
    }
}

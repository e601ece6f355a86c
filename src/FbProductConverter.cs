/*
 * Maps local product identifiers to the paired identifiers in a fixed table, and Transmute returns
 * the paired value for a known identifier.
 */
using System.Collections.Generic;


public static class FbProductConverter
{
    static Dictionary<string, string> register = new Dictionary<string, string>
    {
        {"foresthome.fiat.acorn.650", "838399656245691"},
        {"foresthome.fiat.acorn.238", "873245336075908"},
        {"foresthome.fiat.acorn.116", "795618313870256"},
        {"foresthome.fiat.acorn.56", "788387901260367"},
        {"foresthome.fiat.acorn.21", "802339369873857"},
        {"foresthome.fiat.acorn.10", "851901504884580"}
    };

	public static string Transmute(string localId)
    {
        string output;
        // TryGetValue leaves output null on a miss, so an unregistered or differently cased id
        // returns null; a null localId throws instead.
        register.TryGetValue (localId, out output);
        return output;
    }
}

/*
 * Enforces a 24-hour cooldown per recipient id and message type, and exempts the types in
 * unrestrictedList. Last-send times sit in a nested dictionary that is loaded from the
 * "MessageGates" file on first access and rewritten to disk on each update or clear.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public static class MessageTimeGating
{
    private const string FileName = "MessageGates";
    private static Dictionary<string, Dictionary<string, DateTime>> _messageGates;
    private static List<string> unrestrictedList = new List<string>(){"Challenge"};

    public static Dictionary<string, Dictionary<string, DateTime>> MessageGates
    {
        get
        {
            // Lazy load runs once, and a missing file yields an empty table.
            if (_messageGates == null)
            {
                if (FileIO.FileExists(FileName))
                {
                    var data = FileIO.ReadFromDisk<byte[]>(FileName);
                    _messageGates = FileIO.Deserialize<Dictionary<string, Dictionary<string, DateTime>>>(data, true);
                }
                else
                {
                    _messageGates = new Dictionary<string, Dictionary<string, DateTime>>();
                }
            }
            return _messageGates;
        }
    }

    public static bool CanSendMessage(string id, string messageType)
    {
    	// Exempt types, currently only "Challenge", skip the lookup entirely.
    	if(unrestrictedList.Contains(messageType))
    	{
    		return true;
    	}
    	    
        if (!MessageGates.ContainsKey(id))
        {
            return true;
        }
        if (!MessageGates[id].ContainsKey(messageType))
        {
            return true;
        }
        var lastMessageTime = MessageGates[id][messageType];
        // Uses a strict comparison on UTC times. A message sent at 10:00 UTC can be sent again
        // only after 10:00 UTC the next day, and exactly 24 hours still returns false.
        if ((DateTime.UtcNow - lastMessageTime) > new TimeSpan(24, 0, 0))
        {
            return true;
        }
        return false;

    }

    public static void UpdateMessageGating(string id, string messageType)
    {
        if (!MessageGates.ContainsKey(id))
        {
            MessageGates.Add(id, new Dictionary<string, DateTime>());
        }

        if (!MessageGates[id].ContainsKey(messageType))
        {
            MessageGates[id].Add(messageType, DateTime.UtcNow);
        }
        else
        {
            MessageGates[id][messageType] = DateTime.UtcNow;
        }
        // Persists the whole table on each call, so the gate survives restarts.
        FileIO.WriteToDisk(FileIO.Serialize(MessageGates, true), FileName);
    }

    public static void ClearMessageGating()
    {
        // Writes the empty table rather than deleting the file, so the next load finds no gates.
        _messageGates = new Dictionary<string, Dictionary<string, DateTime>>();
        FileIO.WriteToDisk(FileIO.Serialize(_messageGates, true), FileName);
    }
}

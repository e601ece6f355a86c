/*
 * Sends a "Life" message to the friend whose id is stored in friendId.
 */
using UnityEngine;
using ParseModule.LocalData;
using SocialModule;

public class FriendButton : MonoBehaviour 
{
    public string friendId;

	public void SendALife()
    {
        SocialConduit.SendMessage(friendId, new Message("Life"), null);
    }
}

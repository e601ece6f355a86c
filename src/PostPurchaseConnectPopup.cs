/*
 * Shows the connect prompt after a purchase only when the player is logged into neither the game
 * service nor the social network.
 */
using UnityEngine;
using SocialModule;
using UserInterface.System;

public class PostPurchaseConnectPopup : Popup
{
    protected override string UiToLoad { get { return "PostPurchaseConnectPopup"; } }

	public static void SpawnIfUnconnected()
    {
        if ( GameService.Service.IsLoggedIn || SocialNetwork.Service.IsLoggedIn )
        {
            return;
        }

        PopupMachine.Spawn ( new PostPurchaseConnectPopup(), true );
    }
}

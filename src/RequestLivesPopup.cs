/*
 * Friend picker popup that sends LifeRequest messages, letting a friend be picked only when the
 * time gate allows a LifeRequest to them.
 */
using System;
using System.Collections.Generic;
using ParseModule;
using ParseModule.LocalData;
using UnityEngine;

using UnityEngine.UI;


public class RequestLivesPopup : SelectFriendsPopup
{

	public RequestLivesPopup()
	{
		Action<List<string>, Action<bool>> onSelect = (selected, onSent) =>
		{
			// With nothing selected, nothing is sent and onSent is never called.
			if (selected.Count == 0)
			{
				return;
			}

			// One pick uses the single-recipient call, several use the batch call, and onSent is
			// passed to either.
			if (selected.Count == 1)
			{
				SocialConduit.SendMessage(selected[0], new Message("LifeRequest"), onSent);
			}
			else
			{
				SocialConduit.SendMessages(selected, new Message("LifeRequest"), onSent);
			}
		};

		FriendEnabledCheck checkEnabled = id => MessageTimeGating.CanSendMessage(id, "LifeRequest");

		_data = new SelectFriendData(onSelect, "RLIFE_Title", "RLIFE_Tagline", "GENSF_Button", messageType:"LifeRequest",friendEnabledCheck:checkEnabled);
	}
}

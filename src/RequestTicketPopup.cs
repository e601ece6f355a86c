/*
 * Friend picker popup that sends UnlockRequest messages, letting a friend be picked only when the
 * time gate allows an UnlockRequest to them.
 */
using System;
using System.Collections.Generic;
using ParseModule;
using ParseModule.LocalData;
using UnityEngine;

using UnityEngine.UI;


public class RequestTicketPopup : SelectFriendsPopup
{
	public RequestTicketPopup()
	{
		Action<List<string>, Action<bool>> onSelect = (selected, onSent) =>
		{
			if (selected.Count == 0)
			{
				// With nothing selected, nothing is sent and onSent is never called.
				return;
			}

			// One pick uses the single-recipient call, several use the batch call, and onSent is
			// passed to either.
			if (selected.Count == 1)
			{
				SocialConduit.SendMessage(selected[0], new Message("UnlockRequest"), onSent);
			}
			else
			{
				SocialConduit.SendMessages(selected, new Message("UnlockRequest"), onSent);
			}
		};

		FriendEnabledCheck checkEnabled = id => MessageTimeGating.CanSendMessage(id, "UnlockRequest");

		_data = new SelectFriendData(onSelect, "RBRT_Title", "RBRT_Tagline", "GENSF_Button", messageType:"UnlockRequest", friendEnabledCheck:checkEnabled);
	}
}

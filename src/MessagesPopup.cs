/*
 * Loads the MessagesPopup UI and, after the base Begin has run, has its control fetch and lay out
 * the linked messages.
 */
using UnityEngine;
using UserInterface.System;

public class MessagesPopup : Popup
{
	protected override string UiToLoad { get { return "MessagesPopup"; } }

	public override void Begin()
	{
		base.Begin();

		UserInterface.MessagesPopupControl control = GetControl<UserInterface.MessagesPopupControl>();

		if(control == null)
		{
			return;
		}

		control.FetchMessages();
	}

}

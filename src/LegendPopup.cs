/*
 * Popup that loads the "LegendPopup" UI and, on begin, marks every introduced animal as seen.
 */
using UnityEngine;
using UserInterface.System;

public class LegendPopup : Popup
{
	#region implemented abstract members of Popup

	protected override string UiToLoad
	{
		get
		{
			return "LegendPopup";
		}
	}
    
	#endregion

	public override void Begin()
	{
		base.Begin();

		LegendStorage.UpdateSeen();
	}
}

/*
 * Closing the popup starts the watch state with one model per registered animal, named from its id
 * with its own watch scale, plus a goblin model at scale 0.1.
 */
using UnityEngine;
using UserInterface.System;

public class WatchTutorialPopup : Popup
{
	protected override string UiToLoad
	{
		get { return "WatchTutorialPopup"; }
	}
}
public class WatchTutorialPopupControl : AnimatedPopupControl
{
	public void OpenWatch()
	{
		Close();

		var registry = PathMediator._allAnimals;
		var models = new System.Collections.Generic.List<WatchModelData>();
		foreach (var pair in registry)
		{
			models.Add(new WatchModelData(string.Format("Animal_{0}", pair.Value.id), pair.Value.watchScale));
		}
		models.Add(new WatchModelData("WatchGoblin", 0.1f));
		StateMachine.LoadNewState(new WatchState(models, 0));
	}
}

/*
 * Declares the food tutorial popup, which loads its named UI, and an animated control holding
 * serialized animal rows.
 */
using UnityEngine;
using UserInterface.System;

public class TutorialFoodPopup : Popup
{

    protected override string UiToLoad
    {

        get { return "TutorialFoodPopup"; }
    }

}
public class TutorialFoodPopupControl : AnimatedPopupControl
{
	[SerializeField]
	private GameObject[] _animalRows;
}

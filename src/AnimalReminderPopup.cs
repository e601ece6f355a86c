/*
 * Popup that loads the "AnimalReminderPopup" UI and keeps the bestiary entry point it was created
 * with as ReturnLocation.
 */
using UserInterface.System;

public class AnimalReminderPopup : Popup
{
    public AnimalReminderPopup(BestiaryState.FromState returnLocation)
    {
        ReturnLocation = returnLocation;
    }

    protected override string UiToLoad { get { return "AnimalReminderPopup"; } }

    public BestiaryState.FromState ReturnLocation { get; private set; }
}

using System;
using UserInterface.System;

/// <summary>
/// Introduces the animal store the first time the bestiary shows its animals. The callback runs
/// once, when the popup closes.
/// </summary>
public class AnimalStoreIntroPopup : Popup
{
    private Action _callback;

    /// <summary>
    /// The callback may be null.
    /// </summary>
    public AnimalStoreIntroPopup(Action callback)
    {
        _callback = callback;
    }

    protected override string UiToLoad
    {
        get { return "AnimalStoreIntroPopup"; }
    }

    /// <summary>
    /// Runs the callback the first time only, however often the control closes.
    /// </summary>
    public void Callback()
    {
        Action callback = _callback;
        _callback = null;
        if (callback != null)
        {
            callback();
        }
    }
}

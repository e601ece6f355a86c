/*
 * Popup carrying the localization key that its control shows as the help text.
 */
using UserInterface.System;

public class ConnectHelpPopup
    : Popup
{
    private readonly string _messageTag;

    public ConnectHelpPopup(string messageTag)
    {
        _messageTag = messageTag;
    }

    protected override string UiToLoad
    {
        get { return "ConnectHelpPopup"; }
    }

    /// <summary>
    /// May be null, and the control then uses its default key.
    /// </summary>
    public string MessageTag
    {
        get { return _messageTag; }
    }
}

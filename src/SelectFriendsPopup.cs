/*
 * Base popup for choosing friends, whose data is filled in by subclass constructors and passed to
 * the control when the popup begins.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectFriendsPopup : UserInterface.System.Popup
{
    /// <summary>
    /// Set by subclasses, since the constructor is protected.
    /// </summary>
    internal SelectFriendData _data;
    protected SelectFriendsPopup() { }

    protected override string UiToLoad { get { return "SelectFriendsPopup"; } }

    public override void Begin()
    {
        base.Begin();
        SelectFriendsPopupControl spControl = GetControl<SelectFriendsPopupControl>();
        // With no control found, the data is never applied.
        if (spControl == null)
            return;

        spControl.Init(_data);
    }
}

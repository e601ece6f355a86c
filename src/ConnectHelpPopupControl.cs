/*
 * Shows the help popup's localized text, and on Connect replaces itself with the Facebook connect
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UserInterface;
using UserInterface.System;

public class ConnectHelpPopupControl
    : AnimatedPopupControl 
{
    [SerializeField]
    private Text _mainText;

    public override void BeginPopup()
    {
        base.BeginPopup();
        if (_mainText == null)
        {
            return;
        }

        var connectHelpPopup = GetPopup<ConnectHelpPopup>();
        if (connectHelpPopup == null)
        {
            return;
        }

        // A null tag falls back to the LND_Help key, and any other tag is looked up as given.
        if (connectHelpPopup.MessageTag == null)
        {
            _mainText.text = I2.Loc.ScriptLocalization.Get("LND_Help");
        }
        else
        {
            _mainText.text = I2.Loc.ScriptLocalization.Get(connectHelpPopup.MessageTag);
        }
        
    }

    public void Connect()
    {
        // This popup is closed first, then the connect popup is spawned.
        Close();
        PopupMachine.Spawn(new FacebookConnectPopup(null), true);
    }

}

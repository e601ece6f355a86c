/*
 * Checks the config for a required update and, only when one is reported, spawns this popup and
 * sets the static active flag.
 */
using UnityEngine;
using ParseModule;
using UserInterface;

using UserInterface.System;

public class OldVersionPopup : Popup
{
    protected override string UiToLoad { get { return "OldVersionPopup"; } }

    public static bool active = false;
    public static bool VersionCheck()
    {
        bool newVersion = ConfigController.VersionUpdateCheck();
        // When no update is reported, nothing is spawned and active keeps its current value.
        if(!newVersion)
        {
            return false;
        }

        PopupMachine.Spawn(new OldVersionPopup(), true);
        active = true;
        return true;
    }
}

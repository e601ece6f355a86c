/*
 * Closes every open PopupControl in the scene, then opens a Facebook connect popup with no
 * completion callback.
 */
using UnityEngine;


using UserInterface;
using UserInterface.System;

public class MiniScoreUnconnected : MonoBehaviour
{
    public void Connect()
    {
        var currentPopups = FindObjectsOfType<PopupControl>();
        foreach(var p in currentPopups)
        {
            p.Close();
        }

        PopupMachine.Spawn(new FacebookConnectPopup(null), true);
    }
}

using System;
using Facebook.Unity;
using ParseModule;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks which progress to keep when the account signed in to already has progress on the server:
/// this device's, which then replaces the server account's, or the server account's, which then
/// replaces this device's. The popup closes once the choice is carried out.
/// </summary>
public class ConflictPopupControl : AnimatedPopupControl
{
    [SerializeField]
    private Text _userIdText;

    private string _userId;

    public void SetUserId(string userId)
    {
        _userId = userId;
        _userIdText.text = userId;
    }

    /// <summary>
    /// Keeps this device's progress on the account.
    /// </summary>
    public void KeepDeviceProgress()
    {
        ConflictPopup popup = GetPopup<ConflictPopup>();
        if (IsAnimating || popup == null)
        {
            return;
        }

        if (popup.UsingService == ConflictPopup.Service.Facebook)
        {
            UserController.OverwriteFacebookAccount(_userId, AccessTokenString(), AccessTokenExpiry(), Close);
        }
        else
        {
            UserController.OverwriteGameServiceAccount(_userId, Close);
        }
    }

    /// <summary>
    /// Switches to the server account's progress; the popup's end then reloads through the
    /// landing screen where it must.
    /// </summary>
    public void KeepServerProgress()
    {
        ConflictPopup popup = GetPopup<ConflictPopup>();
        if (IsAnimating || popup == null)
        {
            return;
        }

        popup.isServer = true;
        if (popup.UsingService == ConflictPopup.Service.Facebook)
        {
            UserController.RetrieveFacebookAccount(_userId, AccessTokenString(), AccessTokenExpiry(), Close);
        }
        else
        {
            UserController.RetrieveGameServiceAccount(_userId, Close);
        }
    }

    private static string AccessTokenString()
    {
        return AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.TokenString : string.Empty;
    }

    private static DateTime AccessTokenExpiry()
    {
        return AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.ExpirationTime : DateTime.MinValue;
    }
}

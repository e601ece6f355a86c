/*
 * Settings for a friend-selection popup: localization keys for title, tagline and button, the
 * action run on sending, an optional accent object, the friends offered, and a per-friend enable
 * check. Only onSelect is required; the other values have defaults.
 */
using SocialModule;
using System;
using System.Collections.Generic;
using UnityEngine;

public struct SelectFriendData
{
    public string titleCode;
    public string tagline;
    public string buttonText;
    /// <summary>
    /// Receives the selected entries and a callback that reports whether the message was sent.
    /// </summary>
    public Action<List<string>, Action<bool>> onSelect;
    public GameObject UiAccent;
    public ISocialUser[] friendPool;
    public bool downloadImages;
    /// <summary>
    /// Decides per friend whether that friend can be chosen.
    /// </summary>
    public FriendEnabledCheck friendEnabledCheck;
    /// <summary>
    /// Left empty, the success popup shows generic sent text.
    /// </summary>
    public string messageType;

    public SelectFriendData(
        Action<List<string>, Action<bool>> onSelect,
        string titleCode = "GENSF_Title",
        string tagline = "GENSF_Tagline",
        string buttonText = "GENSF_Button",
        GameObject UiAccent = null, ISocialUser[] friends = null,
        bool downloadImages = false,
        FriendEnabledCheck friendEnabledCheck = null,
        string messageType = "")
    {
        this.titleCode = titleCode;
        this.tagline = tagline;
        this.buttonText = buttonText;
        this.onSelect = onSelect;
        this.UiAccent = UiAccent;
        // A null friend list falls back to the social service's full friend list.
        friendPool = friends ?? SocialNetwork.Service.Friends;
        this.downloadImages = downloadImages;
        this.friendEnabledCheck = friendEnabledCheck;
        this.messageType = messageType;
    }
}

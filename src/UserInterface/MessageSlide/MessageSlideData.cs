/*
 * Bundles the content of a message slide along with an onAccept callback that takes a bool.
 */
using ParseModule.LocalData;
using System;
using UnityEngine;

namespace UserInterface.MessageSlide
{
    public enum MessageSlideType
    {
        Generic
    }

    /// <summary>
    /// As a struct it is copied on assignment, so editing a copy leaves the original unchanged.
    /// </summary>
    public struct MessageSlideData
    {
        public string title;
        public string text;
        public Sprite pic;
        public MessageSlideType type;
        public Action<bool> onAccept;
        public GameObject icon;
        public string buttonText;
        public Message message;
        public string avatarId;
    }
}

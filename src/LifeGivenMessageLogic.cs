/*
 * Builds the slide for a life a friend sent. The title is localized, the subtext names the sender
 * by first name, the picture is the sender's avatar and the icon is the "LifeGiven" sprite.
 * Accepting adds one Life virtual good. The message and the sender's id go on to the base
 * CreateMessageData.
 */
using System;
using I2.Loc;
using ParseModule;
using UnityEngine;
using UserInterface.MessageSlide;

/// <summary>
/// A life a friend sent: accepting it adds the life.
/// </summary>
public class LifeGivenMessageLogic : MessageLogic
{
    public override string MessageTitle
    {
        get
        {
            return ScriptLocalization.Get("MSGS_Life");
        }
    }

    public override MessageSlideData CreateMessageData(LinkedMessage linkedMessage)
    {
        string title = MessageTitle;
        // The localized text is a format string whose {0} takes the sender's first name.
        string subText = string.Format(ScriptLocalization.Get("MSGS_LifeSubtext"), FirstName(linkedMessage.sender.Name));
        Sprite pic = SpriteTools.SpriteFromTexture(linkedMessage.sender.Avatar);
        // The bool handed to the delegate is ignored, so every call adds exactly one life.
        Action<bool> onAccept = delegate
        {
            GameStateController.UpdateVirtualGoods(GameStateController.VirtualGoodType.Life, 1);
        };
        GameObject icon = GetMessageSprite("LifeGiven");

        return CreateMessageData(title, subText, pic, onAccept, icon, "MSGS_Accept", linkedMessage.message, linkedMessage.sender.Id);
    }
}

/*
 * Accepting moves gifted by a friend becomes a message slide here: the sender's first name fills
 * the localized subtext, the sender's avatar becomes the picture, and the base class's
 * CreateMessageData overload builds the slide from these parts.
 */
using System;
using I2.Loc;
using ParseModule;
using UnityEngine;
using UserInterface.MessageSlide;

/// <summary>
/// Moves a friend sent: accepting them gives the moves boost for the next level.
/// </summary>
public class MovesMessageLogic : MessageLogic
{
    public override string MessageTitle
    {
        get
        {
            return ScriptLocalization.Get("MSGS_Moves");
        }
    }

    public override MessageSlideData CreateMessageData(LinkedMessage linkedMessage)
    {
        string title = MessageTitle;
        string subText = string.Format(ScriptLocalization.Get("MSGS_MovesSubtext"), FirstName(linkedMessage.sender.Name));
        Sprite pic = SpriteTools.SpriteFromTexture(linkedMessage.sender.Avatar);
        // The delegate takes no parameter list, so it ignores the accept flag; every call of this
        // action grants the moves boost through GameStateController.
        Action<bool> onAccept = delegate
        {
            GameStateController.UpdateVirtualGoods(GameStateController.VirtualGoodType.MovesPercent);
        };
        GameObject icon = GetMessageSprite("Moves");

        return CreateMessageData(title, subText, pic, onAccept, icon, "MSGS_Accept", linkedMessage.message, linkedMessage.sender.Id);
    }
}

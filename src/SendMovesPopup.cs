/*
 * Friend-selection popup for sending moves to all selected friends in one batch call.
 */
using SocialModule;
using UnityEngine;

public class SendMovesPopup : SelectFriendsPopup
{
    public SendMovesPopup(ISocialUser[] friends = null)
    {
        // No accent, no enable check and an empty message type, so success shows the generic sent
        // text.
        _data = new SelectFriendData(
            (selected, onSent) =>
            {
                SocialConduit.SendMessages(selected, new ParseModule.LocalData.Message("Moves"), onSent);
            },
            "SMVS_Title",
            "SMVS_Tagline",
            "GENSF_Button",
            null,
            friends);
    }
}

/*
 * Friend-selection popup for sending lives, using the life texts and accent, and offering only
 * friends that the time gate allows for life messages.
 */
using SocialModule;
using UnityEngine;

public class SendLivesPopup : SelectFriendsPopup
{
    public SendLivesPopup(ISocialUser[] friends = null)
    {
        _data = new SelectFriendData(
            (selected, onSent) =>
            {
                // An empty selection returns without calling onSent, so no success popup or
                // refresh follows.
                if (selected.Count == 0)
                {
                    return;
                }

                // A single friend goes through the single-message call; two or more use the batch
                // call.
                if (selected.Count == 1)
                {
                    SocialConduit.SendMessage(selected[0], new ParseModule.LocalData.Message("Life"), onSent);
                }
                else
                {
                    SocialConduit.SendMessages(selected, new ParseModule.LocalData.Message("Life"), onSent);
                }
            },
            "SLIFE_Title",
            "SLIFE_Tagline",
            "GENSF_Button",
            Resources.Load<GameObject>("SendLifeAccent"),
            friends,
            false,
            (string id) => MessageTimeGating.CanSendMessage(id, "Life"),
            "Life");
    }
}

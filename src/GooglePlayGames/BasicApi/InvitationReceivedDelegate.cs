using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;

namespace GooglePlayGames.BasicApi {
    /// <summary>
    /// Callback for invitations which were received outide the game lifecycle. This callback
    /// provides 1) the received invitation, and 2) a flag indicating whether the client should
    /// automatically accept the invitation. This flag is determined by whether the invitation
    /// arrived as a result of the user agreeing to a notification outside the game, such as an
    /// Android notification.
    /// </summary>
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}

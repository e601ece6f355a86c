/*
 * Lets the player pick invitable friends, sends them a social-network request, records them as
 * referrals, and pays currency once five referrals come back. Start fills the tiler behind an
 * overlay and shows avatars of returned referrals. Send reads the tiler's selection as parallel
 * name and id lists, fires analytics, and issues a single or group request, cutting groups to 49
 * ids. The popup closes right after issuing the request, so the result callback runs after Close.
 */
using I2.Loc;
using ParseModule;
using SocialModule;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UserInterface.System;

public class InviteFriendsPopupControl : AnimatedPopupControl {
  /// <summary>
  /// Paid once by GivePrize each time Start finds five or more returned referrals.
  /// </summary>
  const int RewardMoney = 20;

  [SerializeField]
  FriendContentTiler _tiler;

  [Header("Selection")]
  [SerializeField]
  Toggle _selectAllButton;

  [Header("Scroll")]
  [SerializeField]
  RectTransform _scrollTransform;

  [Header("Content")]
  [SerializeField]
  InviteFriendsSlide _friendSlidePrefab;

  [SerializeField]
  Image[] _avatars;

  [SerializeField]
  GameObject _bottom;

  public void Send() {
    if (IsAnimating) return;
    List<string> friendsToSend = _tiler.RetrieveSelectedNames();
    List<string> friendIds = _tiler.RetrieveSelected();
    // With nothing selected, no analytics or request happens and the popup stays open.
    if (friendsToSend.Count == 0) return;
    RecordInviteAnalytics(friendsToSend.Count);
    if (friendsToSend.Count == 1)
      SocialNetwork.Service.SendRequest(
          ScriptLocalization.Get("FBPOPUP_InvReqMsg"),
          friendIds[0],
          ScriptLocalization.Get("FBPOPUP_InvReqTitle"),
          (result, closed) => {
            // Referrals and the confirmation popup follow only when closed is false; the log line
            // runs either way.
            if (!closed) {
              AddFriendsToReferrals(friendsToSend);
              MessageSentPopup();
            }
            Debug.Log(string.Format("Message send succedded {0} error {1} closed {2}",
                      result.Succeeded, result.error, closed));
          });
    else {
      // At 50 or more ids, 49 are picked at random: selecting 60 sends 49, and friendsToSend
      // becomes the 49 matching names so referrals match what was sent.
      string[] idsToSend = friendIds.Count >= 50 ? 
          CullTheHerd(friendIds, ref friendsToSend) : friendIds.ToArray();
      SocialNetwork.Service.SendGroupRequest(
          ScriptLocalization.Get("FBPOPUP_InvReqMsg"), 
          idsToSend,
          ScriptLocalization.Get("FBPOPUP_InvReqTitle"),
          (result, closed) => {
            if (!closed) {
              AddFriendsToReferrals(friendsToSend);
              MessageSentPopup();
            }
            Debug.Log(string.Format("Message send succedded {0} error {1} closed {2}",
                      result.Succeeded, result.error, closed));
          });
    }
    Close();
  }

  static void RecordInviteAnalytics(int length) {
    string socialName = SocialNetwork.Service.NetworkName;
    // One invite fires a single event and returns; several fire the multiple-friends event plus
    // each threshold reached, so 12 friends fires Multiple, 5+ and 10+.
    if (length > 1) AnalyticsEventHandler.socialEvent.FireEvent(
        string.Format("{0} - Invited Multiple Friends", socialName));
    else {
      AnalyticsEventHandler.socialEvent.FireEvent(
          string.Format("{0} - Invited Friend", socialName));
      return;
    }
    if (length >= 5) AnalyticsEventHandler.socialEvent.FireEvent(
        string.Format("{0} - Invited Friend (5+)", socialName));
    if (length >= 10) AnalyticsEventHandler.socialEvent.FireEvent(
        string.Format("{0} - Invited Friend (10+)", socialName));
    if (length >= 15) AnalyticsEventHandler.socialEvent.FireEvent(
        string.Format("{0} - Invited Friend (15+)", socialName));
    if (length >= 30) AnalyticsEventHandler.socialEvent.FireEvent(
        string.Format("{0} - Invited Friend (30+)", socialName));
    if (length >= 50) AnalyticsEventHandler.socialEvent.FireEvent(
        string.Format("{0} - Invited Friend (50+)", socialName));
  }

  /// <summary>
  /// Draws 49 distinct entries by removing each pick from both lists at the same index, which keeps
  /// names aligned with ids. Needs at least 49 entries and equal-length lists; it shrinks both
  /// input lists and then points names at the new list.
  /// </summary>
  string[] CullTheHerd(List<string> friendIds, ref List<string> names) {
    string[] mostIds = new string[49];
    List<string> mostNames = new List<string>();
    for (int i = 0; i < mostIds.Length; i++) {
      int grab = Random.Range(0, friendIds.Count);
      mostIds[i] = friendIds[grab];
      mostNames.Add(names[grab]);
      friendIds.RemoveAt(grab);
      names.RemoveAt(grab);
    }
    names = mostNames;
    return mostIds;
  }

  void AddFriendsToReferrals(List<string> friends) {
    for (int i = 0; i < friends.Count; i++) {
      Debug.Log("Adding friend " + friends[i] + " to referrals");
      SocialController.AddNewReferral(friends[i]);
    }
  }

  void Start() {
    if (!SocialNetwork.Service.IsLoggedIn) return;
    AsyncOverlay overlay = AsyncOverlay.Open();
    SocialNetwork.Service.RetrieveInvitableFriends((result, friends) => {
      overlay.Close();
      if (result.Succeeded) _tiler.SetUp(friends, true, true);
    });
    List<ISocialUser> receivedReferrals = SocialConduit.RetreiveReferrals();
    // Fills only as many avatar slots as there are referrals, up to the number of slots.
    for (int i = 0; i < Mathf.Min(receivedReferrals.Count, _avatars.Length); i++) {
      LoadAvatar(_avatars[i], receivedReferrals[i].Id);
    }
    // Each Start with five or more referrals removes the first five as accepted and pays one
    // reward: with 7, the first 5 go and 20 currency is added.
    if (receivedReferrals.Count >= 5) {
      List<string> newAccepted = new List<string>();
      for (int i = 0; i < 5; i++) {
        newAccepted.Add(receivedReferrals[i].Id);
      }
      SocialController.RemoveAcceptedReferral(null, newAccepted);
      GivePrize();
    }
  }

  void LoadAvatar(Image image, string id) {
    SocialNetwork.Service.RetrieveProfilePicture(id, (result, img) => {
      // The Image may be destroyed before the picture arrives; Unity's null check on destroyed
      // objects skips the assignment then.
      if (image == null) return;
      if (result.Succeeded) image.sprite = SpriteTools.SpriteFromTexture(img);
    });
  }

  void GivePrize() {
    WalletController.Currency += RewardMoney;
    // Saves right after the currency change so the reward persists.
    UserController.Save();
  }

  void MessageSentPopup() {
    string text = ScriptLocalization.Get("MSGSENT_Invitation");
    PopupMachine.Spawn(new GenericTextPopup(ScriptLocalization.Get("BEATF_Success"),
            text), true);
  }
}

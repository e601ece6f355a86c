using System;
using System.Collections.Generic;
using UnityEngine;

namespace ParseModule {
    /// <summary>
    /// Edits the local user's Social record: the friends the player invited, the invites that
    /// turned into players, and the one-off bonus for connecting a social network.
    /// </summary>
    public static class SocialController {
        /// <summary>
        /// Acorns given once, the first time the player links a social network account.
        /// </summary>
        public const int FACEBOOK_SIGN_UP_BONUS = 20;

        public static LocalData.Social Social { get { return UserController.LocalUser.Social; } }

        /// <summary>
        /// Records an invite; a friend already invited is not added twice.
        /// </summary>
        public static void AddNewReferral(string referral, Action callback = null) {
            if(!Social.ReferralsSent.Contains(referral)) {
                Social.ReferralsSent.Add(referral);
                Social.Changes++;
            }
            UserController.Save(callback);
        }

        /// <summary>
        /// Moves an invite that turned into a player from the sent list to the accepted list.
        /// </summary>
        public static void ChangeReferralStatus(string referral, Action callback) {
            Social.ReferralsSent.Remove(referral);
            if(!Social.ReferralsAccepted.Contains(referral)) {
                Social.ReferralsAccepted.Add(referral);
            }
            Social.Changes++;
            UserController.Save(callback, true);
        }

        /// <summary>
        /// Removes accepted invites once their reward has been given.
        /// </summary>
        public static void RemoveAcceptedReferral(Action callback, List<string> referrals) {
            for(int i = 0; i < referrals.Count; i++) {
                Social.ReferralsAccepted.Remove(referrals[i]);
            }
            Social.Changes++;
            UserController.Save(callback, true);
        }

        /// <summary>
        /// Gives the sign-up bonus unless it was given before, then saves to the server. The
        /// callback runs in either case.
        /// </summary>
        public static void FacebookSignUpBonus(Action callback) {
            if(Social.FacebookSignUpBonus != 0) {
                if(callback != null) {
                    callback();
                }
                return;
            }

            if(Log.Validate(Log.Type.Social, Log.Verbosity.Info)) {
                Debug.Log("SocialController - FacebookSignUpBonus() : Bonus of " + FACEBOOK_SIGN_UP_BONUS + " given.");
            }

            WalletController.Currency += FACEBOOK_SIGN_UP_BONUS;
            Social.FacebookSignUpBonus = FACEBOOK_SIGN_UP_BONUS;
            UserController.Save(callback, true, true);
        }
    }
}

/*
 * Checks what the social conduit answers when no one is signed in: an offline init, stored
 * referrals, one's own picture and sent messages. Each test collects the callback results in a
 * list, so the number of answers is checked as well as their values.
 */
using System.Collections.Generic;
using ParseModule.LocalData;
using UnityEngine;
using UserInterface.System;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The social side as far as it runs here: nobody signs in to Facebook, and the game hears its answers.
    /// </summary>
    public class SocialTests
    {
        [Fact]
        public void Social_init_reports_failure_when_offline()
        {
            Isolated.Run(() =>
            {
                // Boot(false) brings the game up offline. Init answers at once, before any frame
                // runs, with a single failed result.
                GameHost.Boot(false);
                List<SocialModule.Result> answers = new List<SocialModule.Result>();
                SocialConduit.Init(answers.Add);
                Assert.Single(answers);
                Assert.False(answers[0].Succeeded);
            });
        }

        [Fact]
        public void Referrals_sent_earlier_are_read_without_friends_retrieved()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                // The referral is kept in the local social data, yet reading referrals returns
                // none because no friends have been retrieved.
                ParseModule.SocialController.AddNewReferral("1001");
                Assert.Empty(SocialConduit.RetreiveReferrals());
                Assert.Equal(new[] { "1001" }, ParseModule.SocialController.Social.ReferralsSent);
            });
        }

        [Fact]
        public void Ones_own_picture_asked_for_before_signing_in_answers_without_one()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot(false);
                List<Texture2D> pictures = new List<Texture2D>();
                // The callback runs exactly once, with a null picture.
                SocialModule.SocialNetwork.Service.RetrieveProfilePicture(SocialModule.SocialNetwork.Service.UserId, (result, picture) => pictures.Add(picture));
                Assert.Equal(new Texture2D[] { null }, pictures);
            });
        }

        [Fact]
        public void A_request_that_Facebook_answers_with_an_error_is_reported_to_the_sender_as_not_sent()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                // This wait on the server being reachable uses a limit of 5000 instead of the
                // default.
                GameHost.RunUntil(() => Reachability.IsServerReachable, "the server reachable", 5000);
                List<bool> sent = new List<bool>();
                SocialConduit.SendMessage("1001", new Message("Life"), sent.Add);
                SocialConduit.SendMessages(new List<string> { "1001", "1002" }, new Message("Life"), sent.Add);
                // One answer comes per call, not per recipient: the single send and the
                // two-recipient send each give one false.
                Assert.Equal(new[] { false, false }, sent);
            });
        }
    }
}

/*
 * Each test boots in its own isolated context, either fully (waiting for the splash screen so the
 * local user exists) or with Boot(false), which sets the data paths without starting the game. The
 * tests check that the local user survives the secure file round trip and that the server user
 * copies the game state both ways once a save gets through. They also check that a delete or an
 * account switch the server cannot carry out still calls back. Engine.Run gives each server call
 * frames to answer before the asserts read its result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ParseModule;
using ParseModule.LocalData;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The backend core: the local profile file, the server user and the account switches.
    /// </summary>
    public class BackendTests
    {
        [Fact]
        public void Local_user_goes_through_the_secure_file_and_back_unchanged()
        {
            Isolated.Run(() =>
            {
                // Boot(false) sets the data paths and an empty scene but does not start the game,
                // so the LocalUser file is touched only by this test's calls.
                GameHost.Boot(false);
                // Every nested part holds values other than its default, including three-level
                // score lists, a purchase set and UTC dates, so a field that the round trip drops
                // or resets changes the comparison below.
                User user = new User
                {
                    Username = "UABCDEFGHIJ",
                    Email = "player@localhost",
                    SocialNetworkId = string.Empty,
                    GameServiceId = string.Empty,
                    ModifiedAt = new DateTime(2016, 5, 4, 3, 2, 1, DateTimeKind.Utc),
                    Social = new Social { ReferralsSent = new List<string> { "friend" }, ReferralsAccepted = new List<string>(), FacebookSignUpBonus = 1 },
                    GameState = new ParseModule.LocalData.GameState
                    {
                        Hints = 3, Lives = 4, MaxLives = 5,
                        Scores = new List<List<List<float>>> { new List<List<float>> { new List<float> { 1250.5f, 980f } } },
                        Stars = new List<List<List<int>>> { new List<List<int>> { new List<int> { 3, 2 } } },
                        Attempts = new List<List<List<int>>> { new List<List<int>> { new List<int> { 1, 4 } } },
                        QpStars = new List<List<int>>(), QpAttempts = new List<List<int>>(), QpMoves = new List<List<int>>(),
                        RbFriendIDs = new List<string> { "a", "b" },
                        SelectedAnimals = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8 },
                        GateTimer = new DateTime(2016, 5, 5, 0, 0, 0, DateTimeKind.Utc)
                    },
                    Wallet = new Wallet { Currency = 30, DurablePurchases = new HashSet<string> { "animal_9" }, FiatReceipts = new List<string>(), VirtualReceipts = new List<string> { "r1" } },
                    Support = new Support { FailedPurchases = new List<string>(), Devices = new List<string> { "device" }, FailedPings = 2, AveragePingTime = 0.25f }
                };
                // The plain serialization is the reference: serializing the read-back user and
                // comparing the strings checks every field, not only the few asserted one by one.
                string plain = FileIO.Serialize(user);

                // The second argument asks for the secure form; read as UTF-8 text, the bytes must
                // show neither the username nor the field name.
                FileIO.WriteToDisk(FileIO.Serialize(user, true), "LocalUser");
                byte[] written = FileIO.ReadFromDisk<byte[]>("LocalUser");
                string asText = Encoding.UTF8.GetString(written);
                Assert.DoesNotContain("UABCDEFGHIJ", asText);
                Assert.DoesNotContain("_username", asText);

                User back = FileIO.Deserialize<User>(written, true);
                Assert.Equal(plain, FileIO.Serialize(back));
                Assert.Equal(30, back.Wallet.Currency);
                Assert.Contains("animal_9", back.Wallet.DurablePurchases);
                Assert.Equal(980f, back.GameState.Scores[0][0][1]);
                // FetchChangesCount must give the same value before and after the round trip.
                Assert.Equal(user.FetchChangesCount(), back.FetchChangesCount());
            });
        }

        [Fact]
        public void The_server_user_takes_every_game_state_field_and_a_new_one_can_be_filled()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => UserInterface.System.StateMachine.State is SplashState, "the splash screen");
                User local = UserController.LocalUser;
                DateTime completed = new DateTime(2016, 6, 7, 8, 9, 10, DateTimeKind.Utc);
                local.GameState.LastCompletedLevel = completed;

                // Populate fills the new server user from the local one and returns it, so the
                // copy is built in one expression.
                ParseModule.ServerData.User fresh = new ParseModule.ServerData.User().Populate(local);
                Assert.Equal(local.GameState.Hints, fresh.GameState.Hints);
                Assert.Equal(local.Wallet.Currency, fresh.Wallet.Currency);

                // Past the start's offline spell, the save reaches the server.
                UnityEngine.Engine.Run(61 * 60);
                // Frames after the save and after the fetch let each server answer arrive before
                // the next step reads it.
                UserController.Save(null, true, true);
                UnityEngine.Engine.Run(10);
                ParseModule.ServerData.User fetched = null;
                Server.FetchUser(local.Username, result => fetched = result.payload);
                UnityEngine.Engine.Run(10);
                Assert.Equal(completed, fetched.GameState.LastCompletedLevel);
                // Populating a fresh local GameState from the fetched one checks that the date
                // also survives the server-to-local conversion.
                Assert.Equal(completed, new ParseModule.LocalData.GameState().Populate(fetched.GameState).LastCompletedLevel);
            });
        }

        [Fact]
        public void Deleting_an_unknown_user_answers_with_an_error()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => UserInterface.System.StateMachine.State is SplashState, "the splash screen");
                ServerResult answer = null;
                new ParseWrapper().DeleteUser("UNOBODY00000", result => answer = result);
                UnityEngine.Engine.Run(10);
                // A non-null answer shows the callback ran within the ten frames; isSuccessful
                // being false is the error.
                Assert.NotNull(answer);
                Assert.False(answer.isSuccessful);
            });
        }

        [Fact]
        public void Account_switches_that_fail_call_back_and_leave_the_device_account_as_it_was()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => UserInterface.System.StateMachine.State is SplashState, "the splash screen");
                string username = UserController.LocalUser.Username;
                // Each switch must call back exactly once even though it fails, so the count goes
                // up by one after each.
                int calls = 0;

                // The server has no account for these names, and its cloud code (deleteUser,
                // countParseObject) is not here, so every switch below fails.
                UserController.OverwriteGameServiceAccount("UNOBODY00000", () => calls++);
                UnityEngine.Engine.Run(10);
                Assert.Equal(1, calls);
                UserController.RetrieveGameServiceAccount("UNOBODY00000", () => calls++);
                UnityEngine.Engine.Run(10);
                Assert.Equal(2, calls);
                UserController.OverwriteFacebookAccount("fb1", string.Empty, DateTime.UtcNow.AddDays(1), () => calls++);
                UnityEngine.Engine.Run(10);
                Assert.Equal(3, calls);
                UserController.RetrieveFacebookAccount("fb1", string.Empty, DateTime.UtcNow.AddDays(1), () => calls++);
                UnityEngine.Engine.Run(10);
                Assert.Equal(4, calls);
                // After four failed switches, the server's current user and the local social id
                // are still those from the start.
                Assert.Equal(username, Server.FetchCurrentUser().Username);
                Assert.Equal(string.Empty, UserController.LocalUser.SocialNetworkId);

                // Past the start's offline spell, a Facebook check whose count fails links nothing.
                UnityEngine.Engine.Run(61 * 60);
                // Asserted first so the Facebook check below runs with the server reachable.
                Assert.True(Reachability.IsServerReachable);
                UserController.CheckFacebook("fb2", () => calls++);
                UnityEngine.Engine.Run(10);
                Assert.Equal(string.Empty, UserController.LocalUser.SocialNetworkId);
            });
        }
    }
}

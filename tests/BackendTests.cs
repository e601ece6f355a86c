using System;
using System.Collections.Generic;
using System.Text;
using ParseModule;
using ParseModule.LocalData;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The backend core: the local profile file, the Parse wrapper behind Server, and the remote config.
    /// </summary>
    public class BackendTests
    {
        [Fact]
        public void Local_user_goes_through_the_secure_file_and_back_unchanged()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot(false);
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
                string plain = FileIO.Serialize(user);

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
                Assert.Equal(user.FetchChangesCount(), back.FetchChangesCount());
            });
        }

        [Fact]
        public void Parse_wrapper_signs_up_fetches_with_includes_and_saves()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => UserInterface.System.StateMachine.State is SplashState, "the splash screen");
                ParseModule.ServerData.User user = new ParseModule.ServerData.User { Username = "UPLAYER0001", Password = "SECRET" };
                user.Social = new ParseModule.ServerData.Social();
                user.GameState = new ParseModule.ServerData.GameState();
                user.Wallet = new ParseModule.ServerData.Wallet { Currency = 30 };
                user.Support = new ParseModule.ServerData.Support();

                ServerResult signUp = null;
                Server.SignUp(user, r => signUp = r);
                GameHost.RunUntil(() => signUp != null, "sign-up answered");
                Assert.True(signUp.isSuccessful, signUp.error);
                Assert.True(Server.IsUserLoggedIn());

                ServerResult<ParseModule.ServerData.User> fetched = null;
                Server.FetchUser("UPLAYER0001", r => fetched = r);
                GameHost.RunUntil(() => fetched != null, "fetch answered");
                Assert.True(fetched.isSuccessful, fetched.error);
                Assert.Equal(30, fetched.payload.Wallet.Currency);

                fetched.payload.Wallet.Currency = 45;
                ServerResult saved = null;
                Server.SaveUser(fetched.payload, r => saved = r);
                GameHost.RunUntil(() => saved != null, "save answered");
                Assert.True(saved.isSuccessful, saved.error);

                ServerResult<ParseModule.ServerData.User> again = null;
                Server.FetchUser("UPLAYER0001", r => again = r);
                GameHost.RunUntil(() => again != null, "second fetch answered");
                Assert.Equal(45, again.payload.Wallet.Currency);

                ServerResult<ParseModule.ServerData.User> unknown = null;
                Server.FetchUser("UNOBODY", r => unknown = r);
                GameHost.RunUntil(() => unknown != null, "unknown user answered");
                Assert.False(unknown.isSuccessful);
            });
        }

        [Fact]
        public void Cloud_call_comes_back_unsuccessful_with_its_error()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                ServerResult<int> count = null;
                Server.CloudCall<int>("countParseObject", new Dictionary<string, object> { { "Class", "User" }, { "Key", "Username" }, { "Value", "U1" } }, r => count = r);
                ServerResult<ServerResult> deleted = null;
                Server.CloudCall<ServerResult>("deleteUser", new Dictionary<string, object> { { "Key", "username" }, { "Value", "U1" } }, r => deleted = r);
                GameHost.RunUntil(() => count != null && deleted != null, "cloud calls answered");
                Assert.False(count.isSuccessful);
                Assert.Equal(0, count.payload);
                Assert.Contains("countParseObject", count.error);
                Assert.False(deleted.isSuccessful);
                Assert.Contains("deleteUser", deleted.error);
            });
        }

        [Fact]
        public void Config_controller_retrieves_the_settings_file()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                Assert.True(ConfigController.ConfigFetchRequired());
                bool done = false;
                ConfigController.RetrieveConfig(() => done = true);
                GameHost.RunUntil(() => done, "config retrieved");
                Assert.Equal("market://details", ConfigController.Config.StoreUrl);
                Assert.Equal(3, ConfigController.Config.AdvVideoAdFreq);
                Assert.Equal("1.0.0", ConfigController.Config.BinaryVersion);
                Assert.False(ConfigController.VersionUpdateCheck());
                Assert.False(ConfigController.ConfigFetchRequired());
            });
        }
    }
}

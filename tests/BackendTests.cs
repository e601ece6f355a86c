using System;
using System.Collections.Generic;
using System.Text;
using ParseModule;
using ParseModule.LocalData;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The backend core: the local profile file.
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
    }
}

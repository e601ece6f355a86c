/*
 * Tests for the local profile, lives and game-state saving. Several tests run Isolated.Run twice
 * on the same data folder from Isolated.NewDataFolder, so the second run boots against the files
 * the first one saved, as a second start of the game would. Values that must cross from one run to
 * the next go through AppContext, whose data lives for the whole process. Each run waits for
 * SplashState before reading UserController, GameStateController or WalletController, which the
 * boot fills in.
 */
using System;
using System.IO;
using System.Text;
using ParseModule;
using UnityEngine;
using UserInterface.ProductSlide;
using UserInterface.System;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The local profile: the first login creates and saves the user, a second start loads it; lives.
    /// </summary>
    public class ProfileTests
    {
        [Fact]
        public void First_login_creates_and_saves_the_user_and_a_second_start_loads_it()
        {
            // Both runs below share this folder.
            string folder = Isolated.NewDataFolder();
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                ParseModule.LocalData.User user = UserController.LocalUser;
                // A new user starts with 3 hints, 5 lives and 30 acorns.
                Assert.Equal(3, user.GameState.Hints);
                Assert.Equal(5, user.GameState.Lives);
                Assert.Equal(30, user.Wallet.Currency);
                Assert.StartsWith("U", user.Username);
                Assert.True(Server.IsUserLoggedIn());
                Assert.Equal(user.Username, Server.FetchCurrentUser().Username);

                byte[] file = File.ReadAllBytes(Path.Combine(GameHost.DataFolder, "LocalUser"));
                // The username is not found in the saved file read as UTF-8 text, so the file does
                // not store it as plain text.
                Assert.DoesNotContain(user.Username, Encoding.UTF8.GetString(file));
                // AppContext data lives for the whole process, which carries the username to the
                // second run.
                AppContext.SetData("ProfileTests.Username", user.Username);
            }, folder);
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                // The second start loads the same user rather than creating one, and keeps the 30
                // acorns.
                Assert.Equal((string)AppContext.GetData("ProfileTests.Username"), UserController.LocalUser.Username);
                Assert.Equal(30, WalletController.Currency);
            }, folder);
        }

        [Fact]
        public void Hints_bought_in_the_hint_store_are_kept_when_the_game_quits_straight_after()
        {
            string folder = Isolated.NewDataFolder();
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                // Hints are spent down to zero so that UseHint opens the hint store instead of
                // drawing a line.
                GameStateController.UpdateVirtualGoods(GameStateController.VirtualGoodType.Hint, -GameStateController.GameState.Hints);
                StateMachine.LoadNewState(new GameState(new LevelData(0, 0, 0)));
                GameHost.RunUntil(() => Puzzle.Instance != null && Puzzle.Instance.PuzzleActive && !PopupMachine.IsPopupActive, "the game screen");
                Puzzle.Instance.UseHint();
                // The store tile is found by its GameObject name; RunUntil waits for it to be
                // spawned.
                GameHost.RunUntil(() => GameObject.Find("foresthome.virtual.hints.3") != null, "the hint store's 3-hint tile");
                Engine.Run(30);
                GameObject.Find("foresthome.virtual.hints.3").GetComponent<ProductSlideControl>().PurchaseProduct();
                Assert.Equal(3, GameStateController.GameState.Hints);
                // The game quits at once after the purchase, with no further frames run.
                GameHost.Quit();
            }, folder);
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                Assert.Equal(3, GameStateController.GameState.Hints);
                // The restart still has 3 hints, and the wallet reads 20, which is 10 less than
                // the starting 30.
                Assert.Equal(20, WalletController.Currency);
            }, folder);
        }

        [Fact]
        public void A_spent_life_comes_back_after_the_regeneration_time()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                GameStateController.UpdateVirtualGoods(GameStateController.VirtualGoodType.Life, -1);
                Assert.Equal(4, LifeTracker.Instance.Life);
                Assert.Equal(4, GameStateController.GameState.Lives);
                TimeSpan remaining = LifeTracker.Instance.GetRemaining();
                // Right after a life is spent, the wait is more than 29 minutes and at most the
                // full RegenerationTime.
                Assert.True(remaining > TimeSpan.FromMinutes(29) && remaining <= LifeTracker.RegenerationTime);

                // Engine.Run counts frames, and the test converts seconds to frames at 60 per
                // second. This stops 120 frames, two seconds, short of regeneration, so the life
                // is still missing.
                Engine.Run((int)(LifeTracker.RegenerationTime.TotalSeconds * 60) - 120);
                Assert.Equal(4, LifeTracker.Instance.Life);
                // Another 240 frames, four seconds, pass the regeneration mark by about two
                // seconds. The life is then back, and the remaining time is zero.
                Engine.Run(240);
                Assert.Equal(5, LifeTracker.Instance.Life);
                Assert.Equal(5, GameStateController.GameState.Lives);
                Assert.Equal(TimeSpan.Zero, LifeTracker.Instance.GetRemaining());
            });
        }

        [Fact]
        public void Game_state_changes_made_with_a_callback_call_it_back_and_are_saved_at_once()
        {
            string folder = Isolated.NewDataFolder();
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                int calls = 0;
                // The callback runs before UpdateVirtualGoods returns, so calls is already 1 on
                // the next line.
                GameStateController.UpdateVirtualGoods(GameStateController.VirtualGoodType.Hint, 2, () => calls++);
                Assert.Equal(1, calls);
                GameStateController.UpdateFriendIDs("friend", () => calls++);
                // Adding the same friend twice still calls the callback both times, but after the
                // restart the list holds "friend" only once.
                GameStateController.UpdateFriendIDs("friend", () => calls++);
                Assert.Equal(3, calls);
            }, folder);
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                // The restart reads 5 hints: the starting 3 plus the 2 added, saved without any
                // explicit save call.
                Assert.Equal(5, GameStateController.GameState.Hints);
                Assert.Equal(new[] { "friend" }, GameStateController.GameState.RbFriendIDs);
            }, folder);
        }

        [Fact]
        public void Progress_and_the_fresh_account_check_read_every_quest_played()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                // One score recorded on map 0, quest 0, level 0 is enough to make the account not
                // fresh.
                GameStateController.UpdateUserScore(new LevelData(0, 0, 0), 80f);
                Assert.False(GameStateController.IsFreshAccount());

                // The next quest reached, nothing scored there yet.
                GameStateController.GameState.Scores[0].Add(new System.Collections.Generic.List<float> { 0f, 0f });
                Assert.False(GameStateController.IsFreshAccount());
                // With quest 1's list holding two zero scores, Progress reads quest 1, level 1,
                // the last index of that list.
                Assert.Equal(0, StorageMediator.Progress.CompareTo(new LevelData(0, 1, 1)));

                // The next map reached, no quest there yet.
                GameStateController.GameState.Scores.Add(new System.Collections.Generic.List<System.Collections.Generic.List<float>>());
                // An empty list for map 1 leaves Progress on map 0, and the account is still not
                // fresh.
                Assert.Equal(0, StorageMediator.Progress.CompareTo(new LevelData(0, 1, 1)));
                Assert.False(GameStateController.IsFreshAccount());
            });
        }

        [Fact]
        public void Without_a_reachable_server_the_first_login_stays_local()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                // The settings path is set after Boot but before the splash screen is reached, to
                // a file in the data folder named missing.json.
                Parse.ParseConfig.SettingsFile = Path.Combine(GameHost.DataFolder, "missing.json");
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                Assert.False(Reachability.IsServerReachable);
                Assert.False(Server.IsUserLoggedIn());
                Assert.Equal(30, UserController.LocalUser.Wallet.Currency);
                // Even with the server unreachable, the user gets the usual 30 acorns and the
                // LocalUser file is written.
                Assert.True(File.Exists(Path.Combine(GameHost.DataFolder, "LocalUser")));
            });
        }
    }
}

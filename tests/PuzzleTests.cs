/*
 * Tests that play levels on the game screen. OpenLevel boots (unless told not to), records
 * attempts for earlier quests and loads a GameState. It then waits for the puzzle to become
 * active, checks that loading logged no exceptions, and closes any tutorial popup so that drags
 * reach the grid. Lines are traced with GameHost.Drag over cell coordinates and are checked
 * through Puzzle.Instance, Grid nodes, StorageMediator and popups. Each drag costs one move.
 * SettledAnimal runs extra frames and checks that a line's PathObject has come to rest on a given
 * tile.
 */
using System.Linq;
using ParseModule;
using UnityEngine;
using UserInterface;
using UserInterface.System;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A level played on the game screen through GridInput: lines traced by drags at the cells' world positions.
    /// </summary>
    public class PuzzleTests
    {
        /// <summary>Boots (unless booted) to the splash screen, then opens the game screen for the level.</summary>
        private static void OpenLevel(LevelData level, bool boot = true)
        {
            // Skipping the boot lets callers change the profile first, as the moves-boost test
            // does, before the level loads.
            if (boot) GameHost.Boot();
            GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
            // A later quest is reached after the earlier ones were played, and their attempts counted.
            for (int quest = 0; quest < level.quest; quest++) GameStateController.UpdateLevelAttempts(new LevelData(level.map, quest, 0));
            StateMachine.LoadNewState(new GameState(level));
            GameHost.RunUntil(() => StateMachine.State is GameState && Puzzle.Instance != null && Puzzle.Instance.PuzzleActive, "the game screen");
            Engine.Run(30);
            // Engine.Exceptions collects what the frames so far threw, and the level must have
            // loaded without any.
            Assert.Empty(Engine.Exceptions);
            // A level that names a tutorial opens its popup first: closed as its button would.
            foreach (Popup tutorial in PopupMachine.ActivePopups) tutorial.SpawnedControl.Close();
            GameHost.RunUntil(() => !PopupMachine.IsPopupActive, "the tutorial closed");
        }

        [Fact]
        public void Tracing_every_line_home_wins_the_level_saves_its_stars_and_advances_progress()
        {
            Isolated.Run(() =>
            {
                OpenLevel(new LevelData(0, 0, 0));
                // The first level is a 4 by 4 grid with two lines to bring home, and
                // Progress.level is -1 before it is won.
                Assert.Equal(new IntVector2(4, 4), Grid.GridSize);
                Assert.Equal(2, Puzzle.Instance.RequiredPoints);
                Assert.Equal(-1, StorageMediator.Progress.level);
                int moves = Puzzle.Instance.AllowedTurns;

                GameHost.Drag(GameHost.Cells(0, 0, 1, 0, 2, 0, 3, 0, 3, 1, 2, 1, 1, 1, 0, 1));
                Assert.Equal(1, Puzzle.Instance.CompletedPoints);
                // One drag that completes a line uses exactly one move, and the puzzle keeps going
                // with no popup.
                Assert.Equal(moves - 1, Puzzle.Instance.AllowedTurns);
                Assert.False(PopupMachine.IsPopupActive);

                GameHost.Drag(GameHost.Cells(0, 2, 1, 2, 2, 2, 3, 2, 3, 3, 2, 3, 1, 3, 0, 3));
                GameHost.RunUntil(() => PopupMachine.GetActiveOfType<WinPopup>() != null, "the win popup");
                // Winning gives 3 stars, a positive score, and Progress at or past this level.
                Assert.Equal(3, StorageMediator.GetStars(new LevelData(0, 0, 0)));
                Assert.True(StorageMediator.GetScore(0, 0, 0).score > 0);
                Assert.True(StorageMediator.Progress.CompareTo(new LevelData(0, 0, 0)) >= 0);
            });
        }

        [Fact]
        public void A_moves_boost_adds_to_the_next_level_s_moves_and_is_used_up()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                // The boost is added with no amount given, before the level is opened with boot
                // false.
                GameStateController.UpdateVirtualGoods(GameStateController.VirtualGoodType.MovesPercent);
                OpenLevel(new LevelData(0, 0, 0), false);
                Assert.Equal(5, Puzzle.Instance.AllowedTurns);
                // Loading the level reads the boost into its allowed turns and resets the saved
                // boost to 0.
                Assert.Equal(0, GameStateController.GameState.MovesBoost);
            });
        }

        [Fact]
        public void A_line_drawn_across_another_cuts_it_back()
        {
            Isolated.Run(() =>
            {
                OpenLevel(new LevelData(0, 0, 0));
                GameHost.Drag(GameHost.Cells(0, 0, 1, 0, 2, 0, 3, 0, 3, 1, 2, 1, 1, 1, 0, 1));
                Assert.Equal(1, Puzzle.Instance.CompletedPoints);

                GameHost.Drag(GameHost.Cells(0, 2, 1, 2, 1, 1));
                Assert.Equal(1, Grid.Get(1, 1).node.GetCurrentLineID());
                Assert.Equal(0, Puzzle.Instance.CompletedPoints);
                Assert.False(Grid.Get(0, 1).node.VerifyPointCompletion());
                Assert.True(Grid.Get(2, 1).node.VerifyPointCompletion());
                Assert.Equal(0, Grid.Get(2, 1).node.GetCurrentLineID());
            });
        }

        [Fact]
        public void Running_out_of_moves_opens_the_lose_popup_and_retry_reopens_the_level()
        {
            Isolated.Run(() =>
            {
                OpenLevel(new LevelData(0, 0, 1));
                int moves = Puzzle.Instance.AllowedTurns;
                // The same short drag is repeated once per allowed move. It never completes a
                // line, so the moves simply run out.
                for (int i = 0; i < moves; i++)
                    GameHost.Drag(GameHost.Cells(0, 0, 0, 1));
                GameHost.RunUntil(() => PopupMachine.GetActiveOfType<LosePopup>() != null, "the lose popup");
                Puzzle lost = Puzzle.Instance;
                Engine.Run(30);

                Object.FindObjectOfType<LosePopupControl>().Retry();
                // Retry must build a new Puzzle instance, which is told apart from the lost one by
                // reference, for the same level.
                GameHost.RunUntil(() => Puzzle.Instance != null && Puzzle.Instance != lost && Puzzle.Instance.PuzzleActive, "the level reopened");
                Assert.Equal(0, new LevelData(0, 0, 1).CompareTo(((GameState)StateMachine.State).LevelData));
                // The retried level starts again with the full move count and no completed lines.
                Assert.Equal(moves, Puzzle.Instance.AllowedTurns);
                Assert.Equal(0, Puzzle.Instance.CompletedPoints);
            });
        }

        [Fact]
        public void Extra_moves_bought_on_the_lose_popup_cost_acorns_and_too_few_acorns_open_the_gold_store()
        {
            Isolated.Run(() =>
            {
                OpenLevel(new LevelData(0, 0, 0));
                // Every move is used up on a drag that completes nothing.
                for (int i = Puzzle.Instance.AllowedTurns; i > 0; i--) GameHost.Drag(GameHost.Cells(0, 0, 1, 0));
                GameHost.RunUntil(() => PopupMachine.GetActiveOfType<LosePopup>() != null, "the lose popup");
                Engine.Run(30);
                Object.FindObjectOfType<LosePopupControl>().BuyMoves();
                GameHost.RunUntil(() => PopupMachine.GetActiveOfType<PurchaseSuccessPopup>() != null, "the purchase's success popup");
                Engine.Run(30);
                PopupMachine.GetActiveOfType<PurchaseSuccessPopup>().SpawnedControl.Close();
                GameHost.RunUntil(() => !PopupMachine.IsPopupActive, "the popups closed");
                // With enough acorns, BuyMoves adds 3 moves and the wallet goes from 30 to 20.
                Assert.Equal(3, Puzzle.Instance.AllowedTurns);
                Assert.Equal(20, WalletController.Currency);

                // 5 acorns is below the price of the extra moves, so the second BuyMoves opens the
                // gold store instead. The moves stay 0 and the wallet stays 5.
                WalletController.Currency = 5;
                for (int i = 0; i < 3; i++) GameHost.Drag(GameHost.Cells(0, 0, 1, 0));
                GameHost.RunUntil(() => PopupMachine.GetActiveOfType<LosePopup>() != null, "the lose popup again");
                Engine.Run(30);
                Object.FindObjectOfType<LosePopupControl>().BuyMoves();
                GameHost.RunUntil(() => PopupMachine.GetActiveOfType<UserInterface.Store.StorePopup>() != null, "the gold store");
                Assert.Equal(0, Puzzle.Instance.AllowedTurns);
                Assert.Equal(5, WalletController.Currency);
            });
        }

        [Fact]
        public void A_hint_draws_a_line_and_costs_a_hint_and_its_time_penalty()
        {
            Isolated.Run(() =>
            {
                OpenLevel(new LevelData(0, 0, 1));
                int hints = GameStateController.GameState.Hints;
                float timeBefore = Puzzle.Instance.lastTime;

                Puzzle.Instance.UseHint();
                GameHost.RunUntil(() => Puzzle.Instance.CompletedPoints == 1, "the hint's line home");
                Assert.Equal(hints - 1, GameStateController.GameState.Hints);
                // Time keeps running while the hint draws, so the check allows half a second of
                // slack on the 10-second penalty. For example, 60 seconds before means at most
                // 50.5 after.
                Assert.True(Puzzle.Instance.lastTime <= timeBefore - 10f + 0.5f, "time left " + Puzzle.Instance.lastTime + " from " + timeBefore);
            });
        }

        [Fact]
        public void The_first_level_with_a_pickup_opens_its_tutorial_and_play_goes_on_once_it_is_closed()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                // Level 2 of quest 0 opens its pickup tutorial popup when it loads.
                StateMachine.LoadNewState(new GameState(new LevelData(0, 0, 2)));
                GameHost.RunUntil(() => PopupMachine.GetActiveOfType<TutorialFoodPopup>() != null, "the pickup tutorial");
                Engine.Run(30);
                GameHost.Drag(GameHost.Cells(0, 0, 1, 0, 2, 0, 3, 0, 4, 0));
                // While the tutorial is open, the drag completes nothing. After the popup is
                // closed, the same drag completes a line.
                Assert.Equal(0, Puzzle.Instance.CompletedPoints);

                PopupMachine.GetActiveOfType<TutorialFoodPopup>().SpawnedControl.Close();
                GameHost.RunUntil(() => !PopupMachine.IsPopupActive, "the tutorial closed");
                GameHost.Drag(GameHost.Cells(0, 0, 1, 0, 2, 0, 3, 0, 4, 0));
                Assert.Equal(1, Puzzle.Instance.CompletedPoints);
            });
        }

        [Fact]
        public void A_bridge_carries_one_line_across_another_but_no_turn_on_it()
        {
            Isolated.Run(() =>
            {
                OpenLevel(new LevelData(0, 1, 0));
                // Cell (2,2) of quest 1's first level holds a bridge element.
                Assert.True(Grid.Get(2, 2).node is GridBridgeElement);
                GameHost.Drag(GameHost.Cells(0, 2, 1, 2, 2, 2, 3, 2, 4, 2));
                Assert.Equal(1, Puzzle.Instance.CompletedPoints);

                GameHost.Drag(GameHost.Cells(2, 0, 2, 1, 2, 2, 1, 2));
                Assert.Equal(0, Grid.Get(1, 2).node.GetCurrentLineID());
                Assert.Equal(1, Puzzle.Instance.CompletedPoints);

                // Going straight over the bridge brings the second line home.
                GameHost.Drag(GameHost.Cells(2, 0, 2, 1, 2, 2, 2, 3, 2, 4));
                Assert.Equal(2, Puzzle.Instance.CompletedPoints);
            });
        }

        [Fact]
        public void A_home_refuses_its_line_until_the_pickup_on_the_way_is_collected()
        {
            Isolated.Run(() =>
            {
                OpenLevel(new LevelData(0, 0, 2));
                GameHost.Drag(GameHost.Cells(0, 1, 0, 2, 1, 2, 1, 3, 1, 4, 2, 4, 3, 4, 4, 4));
                // The first route ends on the same home cell but completes nothing. The second
                // route goes along column 0 to (0,4) and is accepted.
                Assert.Equal(0, Puzzle.Instance.CompletedPoints);

                GameHost.Drag(GameHost.Cells(0, 1, 0, 2, 0, 3, 0, 4, 1, 4, 2, 4, 3, 4, 4, 4));
                Assert.Equal(1, Puzzle.Instance.CompletedPoints);
            });
        }

        [Fact]
        public void The_options_ring_opened_and_closed_after_a_win_leaves_the_finished_level_s_input_stopped()
        {
            Isolated.Run(() =>
            {
                OpenLevel(new LevelData(0, 0, 0));
                GameHost.Drag(GameHost.Cells(0, 0, 1, 0, 2, 0, 3, 0, 3, 1, 2, 1, 1, 1, 0, 1));
                GameHost.Drag(GameHost.Cells(0, 2, 1, 2, 2, 2, 3, 2, 3, 3, 2, 3, 1, 3, 0, 3));
                GameHost.RunUntil(() => PopupMachine.GetActiveOfType<WinPopup>() != null, "the win popup");
                // The win stops grid input, and opening then closing the options ring must leave
                // it stopped.
                Assert.True(GridInput.Instance.inputStopped);

                OptionsSpawn ring = Object.FindObjectOfType<OptionsSpawn>();
                ring.ToggleRing();
                Engine.Run(5);
                ring.ToggleRing();
                Engine.Run(5);
                Assert.True(GridInput.Instance.inputStopped);
            });
        }

        [Fact]
        public void Retry_pressed_while_the_life_falls_on_the_way_to_the_map_is_ignored()
        {
            Isolated.Run(() =>
            {
                OpenLevel(new LevelData(0, 0, 1));
                for (int i = Puzzle.Instance.AllowedTurns; i > 0; i--) GameHost.Drag(GameHost.Cells(0, 0, 0, 1));
                GameHost.RunUntil(() => PopupMachine.GetActiveOfType<LosePopup>() != null, "the lose popup");
                Engine.Run(30);
                // Attempts is indexed by map, quest and level.
                int attempts = GameStateController.GameState.Attempts[0][0][1];

                LosePopupControl popup = Object.FindObjectOfType<LosePopupControl>();
                popup.ReturnToMap();
                // Retry is pressed two frames after ReturnToMap, while the game is already leaving
                // for the map. The game must still end on the map with the attempt count
                // unchanged.
                Engine.Run(2);
                popup.Retry();
                GameHost.RunUntil(() => StateMachine.State is MapState, "the map");
                Engine.Run(60);
                Assert.True(StateMachine.State is MapState);
                Assert.Equal(attempts, GameStateController.GameState.Attempts[0][0][1]);
            });
        }

        /// <summary>The line's animal, once it has walked what was drawn; a step ends within a frame's move of its tile.</summary>
        private static Vector3 SettledAnimal(int line, int x, int y)
        {
            // Runs 120 frames so that the animal can finish walking, then compares x and y with
            // the tile within 0.1. z is left to the caller.
            Engine.Run(120);
            Vector3 animal = Object.FindObjectsOfType<PathObject>().First(a => a.GetId() == line).transform.position;
            Vector3 tile = Grid.Get(x, y).transform.position;
            Assert.Equal(tile.x, animal.x, 0.1);
            Assert.Equal(tile.y, animal.y, 0.1);
            return animal;
        }

        [Fact]
        public void An_animal_put_back_on_its_line_walks_on_to_the_last_tile_left()
        {
            Isolated.Run(() =>
            {
                OpenLevel(new LevelData(0, 0, 0));
                // The step from (1,1) to (2,2) crosses the line's own (2,1) first: the line is cut back there and the
                // animal, still walking, put back on it; then it walks on in the same frame.
                GameHost.Drag(GameHost.Cells(0, 0, 1, 0, 2, 0, 2, 1, 1, 1, 2, 2, 2, 3, 3, 3));
                // The animal settles on (2,3), not on the drag's last cell (3,3).
                SettledAnimal(0, 2, 3);
            });
        }

        [Fact]
        public void An_animal_put_back_while_under_a_bridge_walks_on_at_its_row_s_depth()
        {
            Isolated.Run(() =>
            {
                OpenLevel(new LevelData(0, 1, 0));
                // The animal with id 1 belongs to the vertical line that crosses under the bridge.
                PathObject walker = Object.FindObjectsOfType<PathObject>().First(a => a.GetId() == 1);
                float startDepth = walker.transform.position.z;
                GameHost.Drag(GameHost.Cells(2, 0, 2, 1, 2, 2, 2, 3, 2, 4));
                // Under the bridge the animal is held at z -0.15; the line is drawn again from its start meanwhile.
                GameHost.RunUntil(() => walker.transform.position.z > -1f, "the animal under the bridge");
                // The second drag starts the line again from (2,0) and ends at (1,1), so the
                // animal's last tile is (2,1).
                GameHost.Drag(GameHost.Cells(2, 0, 2, 1, 1, 1));
                // One row lower than the start: 20 deeper.
                Assert.Equal(startDepth - 20f, SettledAnimal(1, 2, 1).z, 2.0);
            });
        }
    }
}

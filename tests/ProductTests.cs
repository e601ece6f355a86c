/*
 * Tests for products in the shipped catalogue: passing map 0's roadblock with acorns or by winning
 * its puzzles, and unlocking a star-gated animal. OpenRoadblockPopup is the shared route. On a
 * fresh boot it scores every level of map 0 so that the profile stands on the roadblock; it then
 * waits for the map and taps the roadblock icon. The puzzle test calls it once per puzzle, booting
 * only the first time, because after each roadblock win the running game is already heading back
 * to the map. Success is checked through WalletController, GameStateController.GameState and
 * StorageMediator.UnlockedProgress.
 */
using System.Linq;
using ParseModule;
using Purchasing;
using UnityEngine;
using UserInterface;
using UserInterface.System;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Products of the shipped catalogue: the roadblock passed with acorns (or won by play), an animal unlocked by stars.
    /// </summary>
    public class ProductTests
    {
        /// <summary>Boots with map 0's quests completed and opens the roadblock's popup from its icon on the map.</summary>
        private static void OpenRoadblockPopup(bool boot = true)
        {
            // With boot false, the caller must already be on its way to the map; the method then
            // only waits for it and taps.
            if (boot)
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                // Scores 50 on every level of every quest of map 0. IsOnRoadblock must hold
                // afterwards, otherwise the map would show no roadblock to tap.
                for (int quest = 0; quest < MapConstants.QuestAmount(0); quest++)
                    for (int level = 0; level < MapConstants.PuzzleAmount(0, quest); level++)
                        GameStateController.UpdateUserScore(new LevelData(0, quest, level), 50f);
                Assert.True(GameStateController.IsOnRoadblock());
                Object.FindObjectOfType<SplashControl>().PlayAdventure();
            }
            GameHost.RunUntil(() => StateMachine.State is MapState && Object.FindObjectsOfType<RoadBlockIcon>().Length > 0, "the map");
            Engine.Run(30);
            // With several roadblock icons, the one with the lowest z is tapped.
            RoadBlockIcon roadblock = Object.FindObjectsOfType<RoadBlockIcon>().OrderBy(i => i.transform.position.z).First();
            GameHost.Tap(roadblock.GetComponent<Collider>().bounds.center);
            GameHost.RunUntil(() => PopupMachine.GetActiveOfType<RoadblockPopup>() != null, "the roadblock popup");
            Engine.Run(30);
        }

        [Fact]
        public void The_roadblock_pass_bought_with_acorns_completes_the_roadblock_and_opens_the_next_map()
        {
            Isolated.Run(() =>
            {
                OpenRoadblockPopup();
                // The wallet is read before buying so the deduction can be checked exactly.
                int acorns = WalletController.Currency;
                Object.FindObjectOfType<RoadblockPopupControl>().UnlockGold();
                GameHost.RunUntil(() => PopupMachine.GetActiveOfType<RoadblockSkipPopup>() != null, "the skip confirmation");
                Engine.Run(30);
                // The current MapState instance is kept, so the wait below can tell a newly loaded
                // map from the one already showing.
                IState map = StateMachine.State;

                Object.FindObjectOfType<RoadblockSkipPopupControl>().Confirm();
                GameHost.RunUntil(() => StateMachine.State is MapState && StateMachine.State != map, "the map opened again");
                // The acorns spent equal the pass's Virtual-currency price. For example, with 30
                // acorns and a price p, the wallet must read 30 - p.
                Assert.Equal(acorns - ProductList.PassRoadblock.Price(Currency.Virtual), WalletController.Currency);
                Assert.Equal(1, GameStateController.GameState.RoadblocksCompleted);
                // Buying the pass leaves the roadblock's friend list empty.
                Assert.Empty(GameStateController.GameState.RbFriendIDs);
                // Unlocked progress moves to the start of the next map: map 1, quest 0, level 0.
                Assert.Equal(0, new LevelData(1, 0, 0).CompareTo(StorageMediator.UnlockedProgress));
            });
        }

        [Fact]
        public void The_roadblock_s_three_puzzles_won_from_its_popup_complete_it_and_open_the_next_map()
        {
            Isolated.Run(() =>
            {
                // One entry per roadblock puzzle, each holding two lines given as flattened (x, y)
                // pairs for GameHost.Cells.
                int[][][] lines =
                {
                    new[] { new[] { 0, 0, 0, 1, 0, 2, 0, 3, 1, 3, 2, 3, 3, 3 }, new[] { 1, 0, 2, 0, 3, 0, 3, 1, 3, 2, 2, 2, 1, 2, 1, 1, 2, 1 } },
                    new[] { new[] { 3, 0, 2, 0, 1, 0, 0, 0, 0, 1, 1, 1, 2, 1, 3, 1 }, new[] { 3, 2, 2, 2, 1, 2, 0, 2, 0, 3, 1, 3, 2, 3, 3, 3 } },
                    new[] { new[] { 0, 0, 0, 1, 0, 2, 0, 3, 1, 3, 1, 2, 1, 1, 1, 0 }, new[] { 2, 0, 3, 0, 3, 1, 2, 1, 2, 2, 3, 2, 3, 3, 2, 3 } }
                };
                for (int puzzle = 0; puzzle < lines.Length; puzzle++)
                {
                    // Only the first pass boots and scores map 0. Later passes continue from the
                    // map that CallCallback returned to.
                    OpenRoadblockPopup(puzzle == 0);
                    Object.FindObjectOfType<RoadblockPopupControl>().PlayPuzzles();
                    GameHost.RunUntil(() => PopupMachine.GetActiveOfType<RoadblockLevelsPopup>() != null, "the roadblock's puzzles");
                    Engine.Run(30);
                    Object.FindObjectOfType<RoadblockLevelsPopupControl>().PlayPuzzle();
                    GameHost.RunUntil(() => Puzzle.Instance != null && Puzzle.Instance.PuzzleActive, "the roadblock puzzle");
                    Engine.Run(30);
                    // Roadblock puzzles are stored as quest -1 of map 0, indexed by puzzle number.
                    Assert.Equal(0, new LevelData(0, -1, puzzle).CompareTo(((GameState)StateMachine.State).LevelData));
                    // Any popups open on the game screen, such as a tutorial, are closed as their
                    // buttons would, so the drags reach the grid.
                    foreach (Popup tutorial in PopupMachine.ActivePopups) tutorial.SpawnedControl.Close();
                    GameHost.RunUntil(() => !PopupMachine.IsPopupActive, "the tutorial closed");
                    GameHost.Drag(GameHost.Cells(lines[puzzle][0]));
                    GameHost.Drag(GameHost.Cells(lines[puzzle][1]));
                    GameHost.RunUntil(() => PopupMachine.GetActiveOfType<RoadblockWinPopup>() != null, "the roadblock's win popup");
                    Engine.Run(30);
                    // CallCallback on the win popup continues toward the map, where the next pass
                    // picks up.
                    Object.FindObjectOfType<RoadblockWinPopupControl>().CallCallback();
                }
                GameHost.RunUntil(() => StateMachine.State is MapState, "the map");
                // After all three wins, the roadblock counts as completed once and progress
                // unlocks map 1.
                Assert.Equal(1, GameStateController.GameState.RoadblocksCompleted);
                Assert.Equal(0, new LevelData(1, 0, 0).CompareTo(StorageMediator.UnlockedProgress));
            });
        }

        [Fact]
        public void An_animal_gated_by_stars_unlocks_in_the_bestiary_once_the_stars_are_won()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                // Single throws unless exactly one animal product is neither buyable with Fiat nor
                // already consumed; that product is the star-gated one.
                AnimalProduct gated = ProductList.AnimalProducts.Single(a => !a.IsPurchasable(Currency.Fiat) && !a.IsConsumed());

                // The level is loaded directly, without the map.
                StateMachine.LoadNewState(new GameState(new LevelData(0, 0, 0)));
                GameHost.RunUntil(() => Puzzle.Instance != null && Puzzle.Instance.PuzzleActive, "the game screen");
                GameHost.Drag(GameHost.Cells(0, 0, 1, 0, 2, 0, 3, 0, 3, 1, 2, 1, 1, 1, 0, 1));
                GameHost.Drag(GameHost.Cells(0, 2, 1, 2, 2, 2, 3, 2, 3, 3, 2, 3, 1, 3, 0, 3));
                GameHost.RunUntil(() => PopupMachine.GetActiveOfType<WinPopup>() != null, "the win popup");
                // Winning the level's stars alone marks the gated animal as consumed, with no
                // purchase made.
                Assert.True(gated.IsConsumed());

                StateMachine.LoadNewState(new BestiaryState(BestiaryState.FromState.Landing, gated.Path));
                GameHost.RunUntil(() => Object.FindObjectsOfType<BestiaryMedal>().Length > 1, "the bestiary's medals");
                Engine.Run(30);
                // Picks the medal whose animal index equals the product's UniqueId and taps it.
                Object.FindObjectsOfType<BestiaryMedal>().Single(m => m.GetAnimalIndex() == gated.UniqueId).TapMedal();
                Engine.Run(10);
                BestiaryAnimalDisplay display = Object.FindObjectOfType<BestiaryAnimalDisplay>();
                Assert.Equal(gated.UniqueId, display.GetCurrentId());
                Assert.False(display.transform.Find("LockIcon").gameObject.activeSelf);
                // SelectedAnimals is keyed by the animal's path and must now hold the gated
                // animal.
                Assert.Equal(gated.UniqueId, ((BestiaryState)StateMachine.State).SelectedAnimals[gated.Path]);
            });
        }
    }
}

/*
 * Drives the quickplay menu through the same calls its buttons make. Each test boots to the splash
 * screen, opens the first pack through its Pack0 button and swipes left to the pack's second page.
 * One test records a durable purchase first, wins the first level of that page by dragging across
 * every cell, and checks that the win shows on that tile but not on the first page's. The other
 * sets the acorn balance below and then above the shown price, and follows the purchase down each
 * path.
 */
using ParseModule;
using UnityEngine;
using UnityEngine.UI;
using UserInterface;
using UserInterface.Store;
using UserInterface.System;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Quickplay packs: the shipped "Meadow" pack, a free sub-pack of 30 levels and a second one sold for acorns.
    /// </summary>
    public class QuickplayTests
    {
        /// <summary>
        /// Boots the game and waits for the splash state, which is where every test here starts.
        /// </summary>
        private static void BootToSplash()
        {
            GameHost.Boot();
            GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
        }

        /// <summary>Opens the quickplay menu and the first pack through its button.</summary>
        private static QuickplayPackControl OpenFirstPack()
        {
            // The pack control exists only after the click is handled, so it is looked up again
            // rather than taken from the button, and ten more frames run before it is returned.
            Object.FindObjectOfType<SplashControl>().OpenQuickplay();
            GameHost.RunUntil(() => GameObject.Find("Pack0") != null, "the pack buttons");
            GameObject.Find("Pack0").GetComponent<Button>().onClick.Invoke();
            GameHost.RunUntil(() => Object.FindObjectOfType<QuickplayPackControl>() != null, "the first pack");
            Engine.Run(10);
            return Object.FindObjectOfType<QuickplayPackControl>();
        }

        private static void SwipeLeft(QuickplayPackControl control)
        {
            // A drag from x 3 to x -3 moves to the next page. The assertion checks that no
            // transition page is still showing once the drag returns, so callers can read the new
            // page's tiles at once.
            GameHost.Drag(new Vector3(3f, 0f, 0f), new Vector3(-3f, 0f, 0f));
            Assert.False(control.transform.Find("TransitionPage").gameObject.activeSelf);
        }

        private static GameObject Tile(string path)
        {
            // Looks the tile up under the current pack control's Page child on each call, because
            // purchases and returns replace the control.
            return Object.FindObjectOfType<QuickplayPackControl>().transform.Find("Page/" + path).gameObject;
        }

        [Fact]
        public void A_level_of_the_second_sub_pack_won_shows_its_stars_on_its_own_tile_when_the_pack_returns()
        {
            Isolated.Run(() =>
            {
                BootToSplash();
                // The purchase is recorded before the pack opens, so the page for the second
                // sub-pack shows level tiles rather than a buy button.
                WalletController.AddDurablePurchase("foresthome.fiat.quickPlay.2");
                QuickplayPackControl control = OpenFirstPack();
                SwipeLeft(control);
                // The free sub-pack holds 30 levels, so the first tile of the second page is
                // numbered 31.
                Assert.Equal("31", Tile("Levels/Level0/Number").GetComponent<Text>().text);

                Tile("Levels/Level0").GetComponent<QuickplayPackLevel>().PlayLevel();
                GameHost.RunUntil(() => StateMachine.State is GameState && Puzzle.Instance != null && Puzzle.Instance.PuzzleActive, "the game screen");
                Engine.Run(10);
                Assert.Equal(new IntVector2(5, 5), Grid.GridSize);
                // The three drags snake through the 5 by 5 grid: rows 0 and 1 take 10 cells, rows
                // 2 and 3 take 10, and row 4 takes 5, which makes 25 cells in all.
                GameHost.Drag(GameHost.Cells(0, 0, 1, 0, 2, 0, 3, 0, 4, 0, 4, 1, 3, 1, 2, 1, 1, 1, 0, 1));
                GameHost.Drag(GameHost.Cells(0, 2, 1, 2, 2, 2, 3, 2, 4, 2, 4, 3, 3, 3, 2, 3, 1, 3, 0, 3));
                GameHost.Drag(GameHost.Cells(0, 4, 1, 4, 2, 4, 3, 4, 4, 4));
                GameHost.RunUntil(() => PopupMachine.GetActiveOfType<WinPopup>() != null, "the win popup");
                Engine.Run(60);

                Object.FindObjectOfType<WinPopupControl>().Continue();
                GameHost.RunUntil(() => Object.FindObjectOfType<QuickplayPackControl>() != null, "back on the pack");
                Engine.Run(10);
                // Continue returns to the page of the level just played, still showing 31, and
                // that tile now shows the full flower.
                Assert.Equal("31", Tile("Levels/Level0/Number").GetComponent<Text>().text);
                Assert.True(Tile("Levels/Level0/FullFlower").activeSelf);

                // Swiping right goes back to the first page, where level 1 shows no flower, so the
                // win is kept on the played level only.
                GameHost.Drag(new Vector3(-3f, 0f, 0f), new Vector3(3f, 0f, 0f));
                Assert.Equal("1", Tile("Levels/Level0/Number").GetComponent<Text>().text);
                Assert.False(Tile("Levels/Level0/FullFlower").activeSelf);
            });
        }

        [Fact]
        public void The_locked_sub_pack_bought_with_acorns_opens_its_levels_and_with_too_few_opens_the_gold_store()
        {
            Isolated.Run(() =>
            {
                BootToSplash();
                QuickplayPackControl control = OpenFirstPack();
                SwipeLeft(control);
                Assert.Equal("20", Tile("Purchase/BuyButton/Text").GetComponent<Text>().text);

                // 19 acorns is one short of the 20 shown, so the purchase opens the gold store
                // instead and the balance stays at 19. The popups are cleared before the second
                // try.
                WalletController.Currency = 19;
                Object.FindObjectOfType<QuickplayPackControl>().transform.Find("Page").GetComponent<QuickplayPackPage>().PurchaseSubpack();
                GameHost.RunUntil(() => PopupMachine.GetActiveOfType<StorePopup>() != null, "the gold store");
                Assert.Equal(19, WalletController.Currency);
                PopupMachine.ClearAll();

                // With 30 acorns the purchase takes 20 and leaves 10. It also replaces the pack
                // control, which the wait detects by comparing against the original control.
                WalletController.Currency = 30;
                Object.FindObjectOfType<QuickplayPackControl>().transform.Find("Page").GetComponent<QuickplayPackPage>().PurchaseSubpack();
                GameHost.RunUntil(() => Object.FindObjectOfType<QuickplayPackControl>() != control, "the pack reloaded");
                Engine.Run(10);
                Assert.Equal(10, WalletController.Currency);
                // The bought sub-pack now shows its level grid, starting at 31.
                Assert.True(Tile("Levels").activeSelf);
                Assert.Equal("31", Tile("Levels/Level0/Number").GetComponent<Text>().text);
            });
        }
    }
}

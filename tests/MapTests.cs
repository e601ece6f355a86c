/*
 * Tests that drive the game from its world map, each inside Isolated.Run. Each test boots through
 * GameHost and uses RunUntil to wait for a state or popup. It then acts by tapping a collider's
 * world centre or by calling a popup control's method directly, and asserts on stored progress, UI
 * objects and the wallet. OpenMap is the shared route from the splash screen to the map, and
 * QuestIcons ranks the map's icons by position so that index 0 and 1 pick fixed quests. Order
 * matters throughout: every action is taken only after RunUntil has reached the screen it acts on,
 * and Engine.Run frames are spent before the next tap or call.
 */
using System.Collections.Generic;
using System.Linq;
using ParseModule.LocalData;
using UnityEngine;
using UnityEngine.UI;
using UserInterface;
using UserInterface.MessageSlide;
using UserInterface.System;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The world map: quest icons open the quest popup, a level played from it returns to the map.
    /// </summary>
    public class MapTests
    {
        /// <summary>
        /// Boots, waits for the splash screen, starts adventure play and waits for the map. The map
        /// must show at least two quest icons, because callers index QuestIcons()[0] and [1]. The
        /// final 30 frames run before the caller's first tap.
        /// </summary>
        private static void OpenMap()
        {
            GameHost.Boot();
            GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
            Object.FindObjectOfType<SplashControl>().PlayAdventure();
            GameHost.RunUntil(() => StateMachine.State is MapState && QuestIcons().Length >= 2, "the map with its quest icons");
            Engine.Run(30);
        }

        /// <summary>The quest icons of the first map, in the order of their quests along the path.</summary>
        private static QuestIcon[] QuestIcons()
        {
            // Keeps icons with z below 20, then sorts by z and breaks ties by x, so the result is
            // stable from run to run. For example, icons at z 12, z 5 and z 25 give [z 5, z 12];
            // the z 25 icon is dropped.
            return Object.FindObjectsOfType<QuestIcon>().Where(i => i.transform.position.z < 20f).OrderBy(i => i.transform.position.z).ThenBy(i => i.transform.position.x).ToArray();
        }

        /// <summary>
        /// Taps are aimed at the collider's bounds centre so that they land on the collider. An
        /// icon without a Collider makes GetComponent return null and the .bounds access throw.
        /// </summary>
        private static Vector3 Center(Component icon)
        {
            return icon.GetComponent<Collider>().bounds.center;
        }

        [Fact]
        public void A_level_played_from_the_map_returns_to_the_map_with_the_stars_won()
        {
            Isolated.Run(() =>
            {
                OpenMap();
                // Taps the first quest on the path, the one the fresh profile can open.
                GameHost.Tap(Center(QuestIcons()[0]));
                GameHost.RunUntil(() => PopupMachine.GetActiveOfType<QuestPopup>() != null, "the quest popup");
                Engine.Run(30);

                // PlayLevel is called on the control directly rather than through a tap on its
                // button.
                Object.FindObjectOfType<QuestPopupControl>().PlayLevel();
                GameHost.RunUntil(() => StateMachine.State is GameState && Puzzle.Instance != null && Puzzle.Instance.PuzzleActive, "the game screen");
                // CompareTo returning 0 means the game screen holds exactly map 0, quest 0, level
                // 0.
                Assert.Equal(0, ((GameState)StateMachine.State).LevelData.CompareTo(new LevelData(0, 0, 0)));
                // The quest popup must be gone before the drags, which wait for no popup at all
                // rather than for this one type.
                GameHost.RunUntil(() => !PopupMachine.IsPopupActive, "the quest popup closed");
                // GameHost.Cells takes flattened (x, y) pairs. This line runs (0,0) to (3,0) along
                // row 0, then back along row 1 to (0,1); the next drag does the same over rows 2
                // and 3.
                GameHost.Drag(GameHost.Cells(0, 0, 1, 0, 2, 0, 3, 0, 3, 1, 2, 1, 1, 1, 0, 1));
                GameHost.Drag(GameHost.Cells(0, 2, 1, 2, 2, 2, 3, 2, 3, 3, 2, 3, 1, 3, 0, 3));
                GameHost.RunUntil(() => PopupMachine.GetActiveOfType<WinPopup>() != null, "the win popup");
                Engine.Run(60);

                // Continue is called directly on the win popup's control and leads back to the
                // map.
                Object.FindObjectOfType<WinPopupControl>().Continue();
                GameHost.RunUntil(() => StateMachine.State is MapState && QuestIcons().Length >= 2, "back on the map");
                Engine.Run(60);
                // The first icon's Star0 renderer turning white is how the map shows the star won.
                // GetStarsAvg(0, 0) then reports 1 for quest 0 of map 0.
                SpriteRenderer star = QuestIcons()[0].transform.Find("Stars/Star0").GetComponent<SpriteRenderer>();
                Assert.Equal(Color.white, star.color);
                Assert.Equal(1, StorageMediator.GetStarsAvg(0, 0));

                // The quest popup opens on the quest's next level, 1: level 0 shows its stars and is cleared.
                GameHost.RunUntil(() => PopupMachine.GetActiveOfType<QuestPopup>() != null, "the quest popup on the next level");
                // The popup's Levels children are named Level0, Level1 and so on, each with
                // Cleared, Stars and Selected children.
                Transform levels = Object.FindObjectOfType<QuestPopupControl>().transform.Find("Levels");
                Assert.True(levels.Find("Level0/Cleared").gameObject.activeSelf);
                Assert.All(levels.Find("Level0/Stars").GetComponentsInChildren<Image>(), image => Assert.Equal(Color.white, image.color));
                Assert.True(levels.Find("Level1/Selected").gameObject.activeSelf);
                Assert.False(levels.Find("Level0/Selected").gameObject.activeSelf);
            });
        }

        /// <summary>
        /// Tapping the second icon must open a popup, but a GenericTextPopup and not the quest
        /// popup, because its quest is not yet reached.
        /// </summary>
        [Fact]
        public void A_locked_quest_says_it_is_locked()
        {
            Isolated.Run(() =>
            {
                OpenMap();
                GameHost.Tap(Center(QuestIcons()[1]));
                // Waits for any popup first, so the two type checks that follow are made on
                // whatever opened.
                GameHost.RunUntil(() => PopupMachine.IsPopupActive, "a popup");
                Assert.NotNull(PopupMachine.GetActiveOfType<GenericTextPopup>());
                Assert.Null(PopupMachine.GetActiveOfType<QuestPopup>());
            });
        }

        /// <summary>
        /// Shared setup: opens the map, spends every life, then plays the first quest so that the
        /// life popup opens instead of the level.
        /// </summary>
        private static void OpenLifePopupWithNoLivesLeft()
        {
            OpenMap();
            // Subtracting the current count brings lives to zero whatever the start. For example,
            // 5 lives gives UpdateVirtualGoods(Life, -5), which the next line checks as 0.
            ParseModule.GameStateController.UpdateVirtualGoods(ParseModule.GameStateController.VirtualGoodType.Life, -LifeTracker.Instance.Life);
            Assert.Equal(0, LifeTracker.Instance.Life);
            GameHost.Tap(Center(QuestIcons()[0]));
            GameHost.RunUntil(() => PopupMachine.GetActiveOfType<QuestPopup>() != null, "the quest popup");
            Engine.Run(30);

            Object.FindObjectOfType<QuestPopupControl>().PlayLevel();
            GameHost.RunUntil(() => PopupMachine.GetActiveOfType<LifePopup>() != null, "the life popup");
            Engine.Run(30);
        }

        [Fact]
        public void With_no_lives_left_play_opens_the_life_popup_instead_of_the_level()
        {
            Isolated.Run(() =>
            {
                OpenLifePopupWithNoLivesLeft();
                // The state stays MapState, so PlayLevel with no lives never loads a GameState.
                Assert.True(StateMachine.State is MapState);
            });
        }

        [Fact]
        public void The_life_popup_refills_the_lives_for_acorns_once_confirmed()
        {
            Isolated.Run(() =>
            {
                OpenLifePopupWithNoLivesLeft();
                // The refill takes two steps: FillLife opens LifePurchasePopup, and only Confirm
                // on that popup spends acorns.
                Object.FindObjectOfType<LifePopupControl>().FillLife();
                GameHost.RunUntil(() => PopupMachine.GetActiveOfType<LifePurchasePopup>() != null, "the refill confirmation");
                Engine.Run(30);
                Object.FindObjectOfType<LifePurchasePopupControl>().Confirm();
                // Waits until lives reach LifeTracker.MaxLives. The wallet is then asserted at 18,
                // what remains after the refill's price.
                GameHost.RunUntil(() => LifeTracker.Instance.Life == LifeTracker.MaxLives, "the lives refilled");
                Assert.Equal(18, ParseModule.WalletController.Currency);
            });
        }

        [Fact]
        public void The_message_icon_opens_the_inbox_and_a_support_message_is_laid_out_with_the_slides_after_it()
        {
            Isolated.Run(() =>
            {
                // The inbox is written to the data folder before OpenMap boots into the map, so
                // that the message icon reads three messages.
                GameHost.Boot(false);
                List<Message> inbox = new List<Message>
                {
                    new Message("Support", "no.such.product") { senderId = "Support" },
                    new Message("Support", "foresthome.fiat.acorn.10") { senderId = "Support" },
                    new Message("Support", "foresthome.fiat.acorn.21") { senderId = "Support" }
                };
                // Serializes the three messages with the flag true and writes them as "Messages"
                // with an empty third argument.
                FileIO.WriteToDisk(FileIO.Serialize(inbox, true), "Messages", "");
                OpenMap();
                MessageIconListener icon = Object.FindObjectOfType<MessageIconListener>();
                // The icon's child Text shows the message count as a string: three messages give
                // "3".
                Assert.Equal("3", icon.GetComponentInChildren<Text>().text);

                icon.OpenMessages();
                GameHost.RunUntil(() => PopupMachine.GetActiveOfType<MessagesPopup>() != null, "the messages popup");
                // There is one MessageSlideControl per message, so the three written messages must
                // give three slides.
                MessageSlideControl[] slides = Object.FindObjectOfType<MessagesPopupControl>().GetComponentsInChildren<MessageSlideControl>();
                Assert.Equal(3, slides.Length);
                // The message listed first gets the first slide, and its Text must read the
                // localized MSGS_SupportError entry.
                Assert.Equal(I2.Loc.ScriptLocalization.Get("MSGS_SupportError"), slides[0].transform.Find("Text").GetComponent<Text>().text);
                // The support avatar is shown without its frame, and each slide holds its icon.
                Assert.All(slides, slide => Assert.False(slide.transform.Find("Frame").GetComponent<Image>().enabled));
                Assert.All(slides, slide => Assert.NotNull(slide.transform.Find("Icon/Support(Clone)")));
            });
        }

        /// <summary>
        /// The counts come from the levels that ship with the game. PuzzleAmount with quest -1
        /// counts the map's roadblock puzzles, the same quest index that roadblock levels use.
        /// GlobalQuestNumber counts from 0: map 0 has 2 quests, so quest 0 of map 1 is number 2.
        /// </summary>
        [Fact]
        public void Maps_quests_and_levels_are_counted_from_the_levels_that_ship()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot(false);
                Assert.Equal(3, MapConstants.MapAmount());
                Assert.Equal(2, MapConstants.QuestAmount(0));
                Assert.Equal(1, MapConstants.QuestAmount(1));
                Assert.Equal(3, MapConstants.PuzzleAmount(0, 1));
                Assert.Equal(3, MapConstants.PuzzleAmount(0, -1));
                Assert.Equal(4, MapConstants.GlobalPuzzleNumber(0, 1, 1));
                Assert.Equal(2, MapConstants.GlobalQuestNumber(1, 0));
            });
        }
    }
}

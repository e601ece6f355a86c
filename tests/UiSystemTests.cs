using UnityEngine;
using UserInterface.System;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The screen and popup machinery: states swap with their UI, popups open over them, the back key goes to the top.
    /// </summary>
    public class UiSystemTests
    {
        [Fact]
        public void A_popup_over_a_state_opens_its_control_and_the_back_key_closes_it()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                PopupMachine.Spawn(new GenericTextPopup("Title", "Body"));
                GenericTextPopupControl control = Object.FindObjectOfType<GenericTextPopupControl>();
                Assert.NotNull(control);
                Assert.Equal("Body", control.transform.Find("_text").GetComponent<UnityEngine.UI.Text>().text);
                Engine.Run(30);

                GameHost.Back();
                GameHost.RunUntil(() => !PopupMachine.IsPopupActive, "the popup closed");
                Engine.Run(2);
                Assert.Null(Object.FindObjectOfType<GenericTextPopupControl>());
                Assert.True(StateMachine.State is SplashState);
            });
        }

        [Fact]
        public void Load_new_state_ends_the_old_state_and_begins_the_next_with_its_ui()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                StateMachine.LoadNewState(new QuickplayState());
                GameHost.RunUntil(() => StateMachine.State is QuickplayState, "the quickplay screen");
                Engine.Run(2);
                Assert.NotNull(GameObject.Find("QuickplayUi(Clone)"));
                Assert.Null(GameObject.Find("SplashUi(Clone)"));

                GameHost.Back();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "back on the splash screen");
                Engine.Run(2);
                Assert.NotNull(GameObject.Find("SplashUi(Clone)"));
                Assert.Null(GameObject.Find("QuickplayUi(Clone)"));
            });
        }

        [Fact]
        public void A_popup_spawned_while_another_is_open_waits_unless_it_goes_over_the_top()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                GenericTextPopup first = new GenericTextPopup("First", "1");
                GenericTextPopup queued = new GenericTextPopup("Queued", "2");
                GenericTextPopup over = new GenericTextPopup("Over", "3");
                PopupMachine.Spawn(first);
                PopupMachine.Spawn(queued);
                PopupMachine.Spawn(over, true);
                Assert.Equal(new Popup[] { first, over }, PopupMachine.ActivePopups);
                Assert.Same(over, PopupMachine.GetActiveOfType<GenericTextPopup>());

                Engine.Run(30);
                over.SpawnedControl.Close();
                first.SpawnedControl.Close();
                GameHost.RunUntil(() => PopupMachine.ActivePopups.Contains(queued), "the queued popup opened");
                Assert.Single(PopupMachine.ActivePopups);
            });
        }
    }
}

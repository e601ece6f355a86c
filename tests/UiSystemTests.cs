/*
 * Checks the popup machine over the splash state: spawning a popup, closing it with the back key,
 * and queueing. A popup spawned while another is open waits unless it is spawned with true, which
 * puts it on top. Once the open popups close, the queued one opens.
 */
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
                // The control exists straight after Spawn, without any frame running in between.
                GenericTextPopupControl control = Object.FindObjectOfType<GenericTextPopupControl>();
                Assert.NotNull(control);
                Assert.Equal("Body", control.transform.Find("_text").GetComponent<UnityEngine.UI.Text>().text);
                Engine.Run(30);

                GameHost.Back();
                GameHost.RunUntil(() => !PopupMachine.IsPopupActive, "the popup closed");
                // Two frames pass after the popup reports closed, and only then is the control
                // checked to be gone.
                Engine.Run(2);
                Assert.Null(Object.FindObjectOfType<GenericTextPopupControl>());
                Assert.True(StateMachine.State is SplashState);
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
                // ActivePopups lists first and then over, bottom to top. The lookup by type
                // returns the topmost, over, even though first has the same type.
                Assert.Equal(new Popup[] { first, over }, PopupMachine.ActivePopups);
                Assert.Same(over, PopupMachine.GetActiveOfType<GenericTextPopup>());

                Engine.Run(30);
                // Both open popups are closed, top first. The queued one then opens and becomes
                // the only active popup.
                over.SpawnedControl.Close();
                first.SpawnedControl.Close();
                GameHost.RunUntil(() => PopupMachine.ActivePopups.Contains(queued), "the queued popup opened");
                Assert.Single(PopupMachine.ActivePopups);
            });
        }
    }
}

using UnityEngine;
using UserInterface.System;
using Xunit;

namespace Tests
{
    public class UiSystemTests
    {
        [Fact]
        public void Popup_opens_and_back_closes()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot(false);
                EscapeCatcher.Spawn();
                PopupMachine.Spawn(new GenericTextPopup("Title", "Body"));
                Engine.Run(30);
                Assert.True(PopupMachine.IsPopupActive);
                GenericTextPopupControl control = Object.FindObjectOfType<GenericTextPopupControl>();
                Assert.NotNull(control);
                GameHost.Back();
                GameHost.RunUntil(() => !PopupMachine.IsPopupActive, "popup closed");
                Engine.Run(2);
                Assert.Null(Object.FindObjectOfType<GenericTextPopupControl>());
            });
        }
    }
}

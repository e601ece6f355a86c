using System;
using System.Collections.Generic;
using UnityEngine;
using UserInterface;
using UserInterface.System;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The start: GameInitialiser opens the first load, which hands on to the download and then the splash screen.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void The_game_boots_through_first_load_and_download_to_the_splash_screen()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                List<Type> seen = new List<Type>();
                string shownName = null;
                GameHost.RunUntil(() =>
                {
                    IState state = StateMachine.State;
                    if (state != null && (seen.Count == 0 || seen[seen.Count - 1] != state.GetType())) seen.Add(state.GetType());
                    FirstLoadControl firstLoad = UnityEngine.Object.FindObjectOfType<FirstLoadControl>();
                    if (firstLoad != null && shownName == null && ParseModule.UserController.LocalUser != null)
                    {
                        UnityEngine.UI.Text[] texts = firstLoad.GetComponentsInChildren<UnityEngine.UI.Text>();
                        foreach (UnityEngine.UI.Text text in texts)
                            if (text.text == ParseModule.UserController.LocalUser.Username) shownName = text.text;
                    }
                    return state is SplashState;
                }, "the splash screen");
                Assert.Equal(new[] { typeof(FirstLoadState), typeof(DownloadState), typeof(SplashState) }, seen);
                Assert.Equal(ParseModule.UserController.LocalUser.Username, shownName);
                Assert.NotNull(GameObject.Find("SplashUi(Clone)"));
                Assert.Empty(Engine.Exceptions);
            });
        }

        [Fact]
        public void The_back_key_on_the_splash_screen_asks_before_quitting_and_quitting_is_only_recorded()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                GameHost.Back();
                GameHost.RunUntil(() => PopupMachine.GetActiveOfType<AppExitConfirmationPopup>() != null, "the quit confirmation");
                Assert.False(Application.QuitRequested);
                Engine.Run(30);
                UnityEngine.Object.FindObjectOfType<AppExitConfirmationPopupControl>().ConfirmQuit();
                Engine.Run(30);
                Assert.True(Application.QuitRequested);
            });
        }
    }
}

/*
 * Follows start-up from boot to the splash screen, then checks the back key there and how the
 * remote settings are read. The first test samples the state machine on every frame of its wait
 * and records each state type that differs from the last one seen. It also watches the first-load
 * screen's texts for the local user's name. Another test points the settings file at a new file
 * with a higher binary version and checks that the update popup holds the splash screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ParseModule;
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
                    // A type is added only when it differs from the last entry, so a state lasting
                    // many frames is recorded once. A state that returned after another would be
                    // recorded again and fail the check.
                    if (state != null && (seen.Count == 0 || seen[seen.Count - 1] != state.GetType())) seen.Add(state.GetType());
                    FirstLoadControl firstLoad = UnityEngine.Object.FindObjectOfType<FirstLoadControl>();
                    // The name is looked for only while the first-load screen exists and a local
                    // user is set, and only until it is first found.
                    if (firstLoad != null && shownName == null && ParseModule.UserController.LocalUser != null)
                    {
                        foreach (UnityEngine.UI.Text text in firstLoad.GetComponentsInChildren<UnityEngine.UI.Text>())
                            if (text.text == ParseModule.UserController.LocalUser.Username) shownName = text.text;
                    }
                    return state is SplashState;
                }, "the splash screen");
                // Exactly these three states must pass, in this order.
                Assert.Equal(new[] { typeof(FirstLoadState), typeof(DownloadState), typeof(SplashState) }, seen);
                Assert.Equal(ParseModule.UserController.LocalUser.Username, shownName);
                Assert.NotNull(GameObject.Find("SplashUi(Clone)"));
                // The engine caught no exception during start-up.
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
                // Quitting waits on the confirmation, so no quit has been requested while the
                // popup is open.
                Assert.False(Application.QuitRequested);
                Engine.Run(30);
                UnityEngine.Object.FindObjectOfType<AppExitConfirmationPopupControl>().ConfirmQuit();
                Engine.Run(30);
                // Confirming only sets QuitRequested, and the test keeps running to assert it.
                Assert.True(Application.QuitRequested);
            });
        }

        [Fact]
        public void The_start_reads_the_remote_settings_file()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                Assert.Equal("market://details", ConfigController.Config.StoreUrl);
                Assert.Equal("1.0.0", ConfigController.Config.BinaryVersion);
                Assert.Equal("http://localhost/bundles", ConfigController.Config.FileServerPrefix);
            });
        }

        [Fact]
        public void A_newer_binary_version_holds_the_splash_screen_on_the_update_popup_whose_back_key_opens_the_store()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                // The file is written after boot but before the splash screen, and SettingsFile is
                // pointed at it, so start-up reads these values. 99.0 is above the 1.0.0 that the
                // default settings give.
                string settings = Path.Combine(GameHost.DataFolder, "newer.json");
                File.WriteAllText(settings, "{\"BinaryVersion\": \"99.0\", \"StoreUrl\": \"market://details?id=newer\"}");
                Parse.ParseConfig.SettingsFile = settings;
                GameHost.RunUntil(() => PopupMachine.GetActiveOfType<OldVersionPopup>() != null, "the update popup");
                // The state stays on the splash screen while the popup is up.
                Assert.IsType<SplashState>(StateMachine.State);
                Engine.Run(30);
                GameHost.Back();
                // Back opens the new file's StoreUrl exactly once, and the popup stays open
                // afterwards.
                Assert.Equal(new[] { "market://details?id=newer" }, Application.OpenedUrls);
                Assert.NotNull(PopupMachine.GetActiveOfType<OldVersionPopup>());
            });
        }
    }
}

using UnityEngine;
using System;
using System.Collections.Generic;
using Ads;
using Purchasing;
using UserInterface.System;

namespace UserInterface
{
    /// <summary>
    /// The initial loading state
    /// </summary>
    public class FirstLoadState : UiState
    {
        private int _loadsStarted;
        private int _loadsEnded;

        private FirstLoadControl _loadControl;

        public FirstLoadState()
        {
        }

        public override string SceneToLoad
        {
            get
            {
                return null;
            }
        }

        protected override string UiToLoad
        {
            get
            {
                return "FirstLoadUi";
            }
        }

        public override void BeginState()
        {
            base.BeginState();

            EscapeCatcher.Spawn();

            LanguageGlobal.AutoDetect(false);

            BeginLoader();
            // BeginLoader returns early when the control is missing, but this line and the later
            // message updates use _loadControl without checking it.
            _loadControl.SetMessageDisplay(I2.Loc.ScriptLocalization.Get("LDING_Loading"));

            _loadsEnded = 0;
            // Six FinishLoad calls are expected on every path: after the config retrieval, after
            // social init, after game service login or skip, after the backend user login, in
            // FinalizeLogin, and after the product refresh. Adding or removing a FinishLoad call
            // without changing this count either closes the loader early or never closes it.
            _loadsStarted = 6; //MUST UPDATE THIS EVERYTIME A LOAD IS ADDED

            // The remote settings (store address, newest version, file server) are read before
            // the download and landing screens use them.
            ParseModule.ConfigController.RetrieveConfig(FinishLoad);

            SocialConduit.Init((SocialModule.Result result) =>
                {
                    _loadControl.SetMessageDisplay(I2.Loc.ScriptLocalization.Get("LDING_Loading") + "..");
                    if(!result.Succeeded)
                    {
                        var exceptionMessage = "unknown error";
                        if(!string.IsNullOrEmpty (result.error))
                        {
                            // Single quotes are removed because analytics cannot handle them. The
                            // same is done for every message sent to loadException.
                            exceptionMessage = result.error.RemoveCharacter('\'');//Analytics can't cope with single quotes
                        }
                        AnalyticsEventHandler.loadException.FireEvent("Social Init - " + exceptionMessage);
                    }
                    Debug.Log(string.Format("Initialised Social Network: {0} - Error: {1} Payload: {2} Initialised: {3}", result.Succeeded, result.error, result.payload, SocialModule.SocialNetwork.Service.Initialised));   
                    SocialModule.GameService.Service.Init(GameServiceCallback);
                    FinishLoad();
                });
            // At this point not all six loads have ended, so this check does nothing on the normal
            // path. It only ends the loader right away if _loadsStarted is ever set to
            // zero.
            CheckLoaded();
        }

        void SetAnalyticsDemographics()
        {
            int age = -1;
            if(!string.IsNullOrEmpty(SocialModule.SocialNetwork.Service.Birthday))
            {
                // DateTime.Parse uses the current culture and throws if the birthday string is not
                // in a format it can read.
                DateTime birthday = DateTime.Parse(SocialModule.SocialNetwork.Service.Birthday);
                // Age counts calendar years only, so it is one too high before this year's
                // birthday. For example, a birthday in December 2000 gives 24 for all of 2024. The
                // value -1 is sent when no birthday is known.
                age = DateTime.Now.Year - birthday.Year;
            }
            LevelAnalytics.SetDemographicData(SocialModule.SocialNetwork.Service.Gender, age);
        }

        /// <summary>
        /// Callback recieved from the game service once it has tried to initialise
        /// </summary>
        /// <param name="initResult">The result of initialising the game service</param>
        private void GameServiceCallback(SocialModule.Result initResult)
        {
            _loadControl.SetMessageDisplay(I2.Loc.ScriptLocalization.Get("LDING_Loading") + "...");
            // A stored value of 1 means the game service sign-in is skipped, which is how the
            // loader avoids hanging when a player cancelled the game service before.
            bool cancelled = PlayerPrefs.GetInt("CancelledGameService") == 1; //Players can cancel out of gameservices and make the loader hand
            if (initResult.Succeeded && !cancelled)
            {
                SocialModule.GameService.Service.Login((SocialModule.Result loginResult, SocialModule.ISocialUser user) =>
                {
                    if (loginResult.Succeeded)
                    {
                        FinishLoad();
                    }
                    else
                    {
                        var exceptionMessage = "unknown error";
                        if(!string.IsNullOrEmpty (loginResult.error))
                        {
                            exceptionMessage = loginResult.error.RemoveCharacter('\'');//Analytics can't cope with single quotes
                        }
                        AnalyticsEventHandler.loadException.FireEvent("GameService Login - " + exceptionMessage);
                        if(Log.Validate(Log.Type.Server, Log.Verbosity.Warning))
                        {
                            Debug.LogWarning("FirstLoadState : GameService.Login() - Login failed with " + exceptionMessage);
                        }
                        // A failed login still counts as a finished load, so the loader can close
                        // without a game service account.
                        FinishLoad();
                        // Set only after a failed or cancelled login. Every later launch then takes
                        // the skip branch below and does not try the game service again.
                        PlayerPrefs.SetInt("CancelledGameService",1);
                    }
                    UserLogin();
                });
            }
            else
            {
                if(Log.Validate(Log.Type.Server, Log.Verbosity.Warning))
                {
                    string message = cancelled ? "Skipped gameservice sign in, user previsouly cancelled" : "Init failed with " + initResult.error;
                    Debug.LogWarning("FirstLoadState : GameService.Init() - " + message);
                    string escMessage = message.RemoveCharacter('\'');//Analytics can't cope with single quotes
                    // This analytics event only fires when warning logging for the server is
                    // enabled, unlike the login failure event above.
                    AnalyticsEventHandler.loadException.FireEvent("GameService Init - " + escMessage);
                }
                // This counts the same load step as the login callback above, so the total is the
                // same whether the game service runs or is skipped.
                FinishLoad();
                UserLogin();
            }
        }

        private void UserLogin()
        {
            _loadControl.SetMessageDisplay(I2.Loc.ScriptLocalization.Get("LDING_Loading") + "....");
            ParseModule.UserController.Login(delegate
                {
                    if(!string.IsNullOrEmpty(ParseModule.UserController.LocalUser.Username))
                    {
                        _loadControl.SetUsernameDisplay(ParseModule.UserController.LocalUser.Username);
                    }

                    FinishLoad();
                    // FinalizeLogin adds the next count and starts the product load, so it must
                    // run only after this login has finished.
                    ParseModule.UserController.CheckGameService(FinalizeLogin);
                });
        }

        private void SetUpAds()
        {
            if(QuickplayMediator.ShouldShowAds())
            {
                AdVendor.Banner.Init(false);
                AdVendor.Interstitial.Init();
                // Auto interstitials are only set up when ads should show, but rewarded video is
                // always set up below.
                AdVendor.SetupAutoInterstitial(5, 5);
            }
            AdVendor.Video.Init();

            AdVendor.Banner.SetupOrientation(ResolutionDetector.IsPortrait());
            // This subscribes an anonymous handler with no way to unsubscribe it. Each call to
            // SetUpAds adds another banner rotation handler.
            ResolutionDetector.ResolutionChanged += delegate(IntVector2 newRes, bool isPortrait) {
                AdVendor.Banner.OnRotated(isPortrait);
            };

            AdVendor.Video.SetAudioDelegates(delegate(bool mute)
                {
                    // AudioPool may not exist yet while loading, so the mute setters do nothing
                    // and the getters report audio as on (true) when it is missing.
                    if(!AudioPool.Instance)
                    {
                        return;
                    }
                    AudioPool.Instance.MusicMuted = mute;
                },
                                             
                (mute) => {
                    if(!AudioPool.Instance)
                    {
                        return;
                    }
                    AudioPool.Instance.EffectsMuted = mute;
                },
                                             
                delegate() {
                    if(!AudioPool.Instance)
                    {
                        return true;
                    }
                    return !AudioPool.Instance.MusicMuted;
                },

                delegate() {
                    if(!AudioPool.Instance)
                    {
                        return true;
                    }
                    return !AudioPool.Instance.EffectsMuted;
                }
            );
        }

        private void FinalizeLogin()
        {
            if(!string.IsNullOrEmpty(ParseModule.UserController.LocalUser.Username))
            {
                _loadControl.SetUsernameDisplay(ParseModule.UserController.LocalUser.Username);
            }

            _loadControl.SetMessageDisplay(I2.Loc.ScriptLocalization.Get("LDING_Loading") + ".....");
            FinishLoad();
            
            ParseModule.ProductController.CheckProductRefresh(delegate
            {
                _loadControl.SetMessageDisplay(I2.Loc.ScriptLocalization.Get("LDING_Loading") + "......");
                ProductList.SetProducts(ParseModule.ProductController.DurableProducts, 
                                        ParseModule.ProductController.ConsumableProducts,
                                        ParseModule.ProductController.CompositeProducts,
                                        ParseModule.ProductController.AnimalProducts);
                
                // Biller init does not count toward the load total. The loader can close before
                // prices are assigned or the store check has run.
                Purchasing.Biller.Init(ProductList.Definitions, delegate(BillerState state, Dictionary<string, string> prices)
                   {
                        if(state == Purchasing.BillerState.Ready)
                        {
                            ProductList.AssignPrices(prices);
                        }
                        else
                        {
                            AnalyticsEventHandler.loadException.FireEvent("Biller Init - " + state.ToString());
                        }
                        ProductList.CheckForCorrectAcornStore();
                   });

                // This runs before SetUpAds, because QuickplayMediator.ShouldShowAds is called
                // there and may rely on the quickplay products set here.
                QuickplayMediator.SetUp(ProductList.AllQuickPlayProducts);

                SetUpAds();

                _loadControl.SetMessageDisplay(I2.Loc.ScriptLocalization.Get("LDING_Loading") + ".......");
                FinishLoad();
            });

        }


        /// <summary>
        /// Increases the counter of ended loads and checks if all of the loads are finished
        /// </summary>
        private void FinishLoad()
        {
            _loadsEnded++;
            CheckLoaded();
        }

        /// <summary>
        /// Checks if the number of loads started is the same as the number of loads ended and 
        /// if so, the loader will end itself
        /// </summary>
        private void CheckLoaded()
        {
            // The check is >= rather than ==, so extra FinishLoad calls still end the loader.
            // EndLoader may then be called more than once.
            if (_loadsEnded >= _loadsStarted)
            {
                //If we fired off properly , end the loader screen
                EndLoader();
            }
        }

        /// <summary>
        /// Finds the loader control component
        /// </summary>
        private void FindControl()
        {
            // The control is cached after the first lookup that finds it. If SpawnedUi has no
            // FirstLoadControl, the lookup is tried again on each call.
            if (_loadControl == null)
            {
                _loadControl = SpawnedUi.GetComponent<FirstLoadControl>();
            }
        }

        /// <summary>
        /// Tells the loading screen to begin animating
        /// </summary>
        private void BeginLoader()
        {
            FindControl();
            if (_loadControl == null)
            {
                return;
            }
            _loadControl.BeginLoader();
        }

        /// <summary>
        /// Tells the loading screen to finish animating
        /// </summary>
        private void EndLoader()
        {
            FindControl();
            if (_loadControl == null)
            {
                return;
            }
            _loadControl.EndLoader();
        }
    }
}

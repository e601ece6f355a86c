/*
 * Keeps the player account as two records: a LocalUser held in memory and written to disk under
 * "LocalUser", and a ServerUser on the Parse backend, kept in step by comparing modified
 * timestamps. Login chooses between loading an existing file, with or without a cached server
 * session, and creating a fresh offline user. Creation passes through GenerateUsername,
 * GenerateLocalUser, RegisterWithServer, VerifyUsername, SignUp and Save as a chain of
 * asynchronous callbacks. Save writes the local file first, unless LocalUser is null, then signs
 * up, pushes ServerUser or just continues, depending on its flags, _isLoggingIn, reachability and
 * a save interval. The Facebook and game-service paths ask the server whether another account
 * already owns an id, then link, switch, take over that account or raise a conflict popup. All
 * state is static, so fields such as _loginCompleteCallback and _username carry values across the
 * asynchronous steps.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Parse;
using UnityEngine;

namespace ParseModule {
    public static class UserController {
        /// <summary>
        /// Number of random characters generated after the prefix, and also the length of every
        /// derived password; a generated username is therefore "U" plus 10 characters, 11 in all.
        /// </summary>
        private const int _USERNAME_LENGTH = 10;
        private const string _USERNAME_PREFIX = "U";
        /// <summary>
        /// Alphabet of 36 symbols, the ten digits and the uppercase letters. Both username
        /// generation and DerivePassword pick from it with Random.Range(0, 36), whose integer upper
        /// bound is exclusive, so each index falls in 0 to 35.
        /// </summary>
        private const string _CHARACTERS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        /// <summary>
        /// Sentinel name for a user that has not registered on the server yet. IsOfflineUser tests
        /// for it, and VerifyUsername swaps it for a random unique name before sign-up.
        /// </summary>
        private const string _DEFAULT_OFFLINE_USERNAME = "OFFLINEUSER";

        /// <summary>
        /// In this file it only gates the error log written when NewUserLogin's server login fails.
        /// </summary>
        public static bool DEBUG_MODE = true;

        #region <<-- PROPERTIES -->>
        /// <summary>
        /// Stays null until Load or GenerateLocalUser assigns it. Most methods below dereference it
        /// without a null check, so Login must have run first.
        /// </summary>
        public static LocalData.User LocalUser { get; private set; }
        /// <summary>
        /// A non-null value is what IsUserSignedUp reports. It is set from the cached server
        /// session, built from LocalUser in RegisterWithServer, or replaced after a login to a
        /// different account.
        /// </summary>
        public static ServerData.User ServerUser { get; private set; }

        public static SerializedUser serializedUser;
        #endregion

        /// <summary>
        /// Set by Login and run by LoginComplete at the end of the login chain. A second Login call
        /// before completion overwrites it.
        /// </summary>
        private static System.Action _loginCompleteCallback;
        /// <summary>
        /// While true, Save writes only the local file and skips every server branch. Login sets
        /// it; LoginComplete and a successful SignUp clear it.
        /// </summary>
        private static bool _isLoggingIn;
        /// <summary>
        /// Holds the most recently generated name so RegisterWithServer's continuation can copy a
        /// name regenerated inside VerifyUsername back onto LocalUser. VerifyUsername's callback
        /// receives no argument.
        /// </summary>
        private static StringBuilder _username;

        #region <<-- CONDITIONALS -->>
        public static bool IsUserLoggedIn() {
            // Reports the live server session, unlike IsUserSignedUp, which only checks whether a
            // ServerUser object is held here.
            return Server.IsUserLoggedIn();
        }

        public static bool IsUserSignedUp() {
            return ServerUser != null;
        }

        public static bool IsOfflineUser() {
            // Needs LocalUser to be loaded; true means the record still has the sentinel name and
            // was never registered.
            return LocalUser.Username == _DEFAULT_OFFLINE_USERNAME;
        }
        #endregion

        #region <<-- LOGIN / LOGOUT -->>
        /// <summary>
        /// There are three paths. A cached session plus a local file loads and reconciles with the
        /// server. A local file without a session loads and, when reachable, goes through
        /// ValidateSignUp. No local file, with or without a session, builds a fresh offline user.
        /// Every path hands LoginComplete as its continuation.
        /// </summary>
        public static void Login(System.Action callback) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - Login()");
            }

            _isLoggingIn = true;
            _loginCompleteCallback = callback;

            if(Server.FetchCurrentUser() != null && FileIO.FileExists("LocalUser", string.Empty)) {
                Load(true, LoginComplete);
            } else if(Server.FetchCurrentUser() == null && FileIO.FileExists("LocalUser", string.Empty)) {
                Load(false, LoginComplete);
            } else {
                // Passing false gives the sentinel name, so a fresh install starts as an offline
                // user. GenerateLocalUser then registers it if the server is reachable.
                GenerateUsername(false, LoginComplete);
            }
        }

        private static void NewUserLogin(System.Action callback = null) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - NewUserLogin()");
            }

            Server.Login(LocalUser.Username, LocalUser.Password, result => {
                if(!result.isSuccessful) {
                    if(UserController.DEBUG_MODE) { Debug.LogError("User Login Failed"); }
                }

                Save(callback);
            });
        }

        private static void LoginComplete() {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - LoginComplete()");
            }

            // Cleared before the caller's callback runs, so any Save the caller makes can reach
            // the server branches again.
            _isLoggingIn = false;
            SupportController.RecordSystemInfo(null);

            if(_loginCompleteCallback != null) {
                _loginCompleteCallback();
            }
        }

        /// <summary>
        /// Logout the current user, generate a new username and re-signup to the server with a fresh LocalUser
        /// </summary>
        public static void ReSignUp(System.Action callback) {
            // GenerateUsername runs whether or not the logout succeeded. It replaces LocalUser
            // with a new default record under the sentinel name, and then registers or saves that
            // record like a fresh install.
            Server.Logout(logoutResult => {
                GenerateUsername(false, callback);
            });
        }

        /// <summary>
        /// With verify true, builds a random name and checks it is unique on the server; the
        /// callback runs once VerifyUsername accepts a name. With verify false, uses the sentinel
        /// name and builds a new local user from it.
        /// </summary>
        private static void GenerateUsername(bool verify, System.Action callback) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - GetUniqueUsername()");
            }

            if(verify) {
                // Gives "U" followed by ten picks from the 36-symbol alphabet, so there are 36^10
                // possible names.
                _username = new StringBuilder(_USERNAME_PREFIX);

                for(int i = 0; i < _USERNAME_LENGTH; i++) {
                    int randomIndex = UnityEngine.Random.Range(0, _CHARACTERS.Length);
                    _username.Append(_CHARACTERS[randomIndex]);
                }
            } else {
                _username = new StringBuilder(_DEFAULT_OFFLINE_USERNAME);
            }

            if(verify) {
                // This path only settles the name; it never creates a LocalUser. Callers read the
                // accepted name from _username.
                VerifyUsername(_username.ToString(), callback);
            } else {
                GenerateLocalUser(_username.ToString(), callback);
            }
        }

        /// <summary>
        /// Loops through GenerateUsername until the server reports no existing user with the name.
        /// The callback runs once a unique name is found, or once after a failed lookup with the
        /// last name still in _username.
        /// </summary>
        private static void VerifyUsername(string username, System.Action callback) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - VerifyUsername()");
            }

            // The sentinel name is never sent to the server. A random name is generated instead,
            // and that call comes back here with verify true.
            if(username == _DEFAULT_OFFLINE_USERNAME) {
                if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                    Debug.Log("UserController - VerifyUsername() - Offline User, generate new Username!");
                }

                GenerateUsername(true, callback);
            } else {
                if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                    Debug.Log("UserController - VerifyUsername() - Verify if username is unique.");
                }

                // Asks the countParseObject cloud function how many User objects have a Username
                // equal to the candidate.
                var cloudParams = new Dictionary<string, object> { { "Class", "User" }, { "Key", "Username" }, { "Value", username } };
                Server.CloudCall<int>("countParseObject", cloudParams, result => {
                    if(result.isSuccessful) {
                        int count = result.payload;

                        // Any match means the name is taken. The retry has no limit other than
                        // eventually drawing an unused name.
                        if(count > 0) {
                            if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                                Debug.Log("UserController - VerifyUsername() - Username taken, generate new username!");
                            }

                            GenerateUsername(true, callback);
                        } else {
                            if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                                Debug.Log("UserController - VerifyUsername() - Username unique, sign up!");
                            }

                            callback();
                        }
                    } else {
                        if(Log.Validate(Log.Type.Server, Log.Verbosity.Warning)) {
                            Debug.LogWarning("UserController - VerifyUsername() - Verify failed, forcing temporary offline mode.");
                        }

                        // On a failed lookup the error is reported, temporary offline mode is
                        // switched on, and the flow continues with an unverified name. SignUp may
                        // then fail and take its own offline branch.
                        AnalyticsEventHandler.loadException.FireEvent("Login - VerifyUsername - " + result.error);
                        Reachability.TempOfflineMode();
                        callback();
                    }
                });
            }
        }

        /// <summary>
        /// Deterministic: the same username always gives the same 10-character password. This lets
        /// the game-service methods below log into another account knowing only its username. The
        /// password comes from seeding Unity's global Random with the sum of the character codes.
        /// </summary>
        public static string DerivePassword(string username) {
            StringBuilder stringBuilder = new StringBuilder();
            int charSum = 0;
            for(int i = 0; i < username.Length; i++) {
                // Sums UTF-16 code units, for example "AB" gives 65 + 66 = 131, which becomes the
                // seed.
                charSum += username[i];
            }
            // Unity's Random is global, so this seed also fixes the draws seen by any other code
            // until the reseed below.
            UnityEngine.Random.seed = charSum;
            for(int i = 0; i < _USERNAME_LENGTH; ++i) {
                int charIndex = UnityEngine.Random.Range(0, _CHARACTERS.Length);
                stringBuilder.Append(_CHARACTERS[charIndex]);
            }
            // Reseeds from the clock so later draws, such as new usernames, do not repeat the
            // derived sequence. The cast keeps only the low 32 bits of Ticks.
            UnityEngine.Random.seed = (int)DateTime.UtcNow.Ticks;

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Replaces LocalUser with a default record: 3 hints, 5 of 5 lives, 30 currency, no tokens
        /// or boosters, and empty score, referral and receipt collections. It then registers with
        /// the server or only saves to disk.
        /// </summary>
        private static void GenerateLocalUser(string username, System.Action callback) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("GenerateLocalUser() : Create a local user.");
            }

#pragma warning disable 612, 618
            // This is the only place a complete LocalUser is built from scratch; each nested
            // section is non-null here, which later Populate calls rely on.
            LocalUser = new LocalData.User {
                Username = username,
                SocialNetworkId = string.Empty,
                GameServiceId = string.Empty,

                ModifiedAt = DateTime.UtcNow,

                Social = new LocalData.Social {
                    ReferralsSent = new List<string>(),
                    ReferralsAccepted = new List<string>()
                },

                GameState = new LocalData.GameState {
                    // GS -> Hints
                    RevealLocationBooster = 0,
                    Hints = 3,

                    // GS -> Lives
                    Lives = 5,
                    MaxLives = 5,

                    // GS -> Spin
                    SpinTokens = 0,

                    // GS -> Levels
                    Scores = new List<List<List<float>>>(),
                    Stars = new List<List<List<int>>>(),
                    Attempts = new List<List<List<int>>>(),

                    QpStars = new List<List<int>>(),
                    QpAttempts = new List<List<int>>(),
                    QpMoves = new List<List<int>>(),

                    // GS -> Unique data
                    GateTimer = new DateTime(),

                    // GS -> Roadblocks
                    RoadblocksCompleted = 0,
                    RbQuestsCompleted = 0,
                    RbFriendIDs = new List<string>(),
                    RbQuestCompletedTime = new DateTime(),

                    // GS -> Animals
                    IntroducedAnimals = 0,
                    SelectedAnimals = new List<int>(Constants.INITIAL_SELECTED_ANIMALS),

                    LastDailyChestIndex = 0
                },

                Wallet = new LocalData.Wallet {
                    Currency = 30,

                    // W -> Purchases
                    DurablePurchases = new HashSet<string>(),

                    FiatReceipts = new List<string>(),
                    VirtualReceipts = new List<string>()
                },
                Support = new LocalData.Support {
                    FailedPurchases = new List<string>(),

                    // Support -> Diagnostic Info
                    FailedPings = 0,
                    AveragePingTime = 0f,

                    // Support -> System Info
                    Devices = new List<string>()
                }
            };
#pragma warning restore 612, 618

            // When unreachable, the record is only written to disk. Save's server branch would be
            // skipped anyway, because reachability is one of its conditions.
            if(Reachability.IsServerReachable) {
                RegisterWithServer(callback);
            } else {
                Save(callback);
            }
        }

        /// <summary>
        /// For a sentinel-named user, VerifyUsername generates and checks a random name into
        /// _username. The continuation then copies that name onto LocalUser before ServerUser is
        /// built from it and signed up.
        /// </summary>
        private static void RegisterWithServer(System.Action callback) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - RegisterWithServer()");
            }

            VerifyUsername(LocalUser.Username, () => {
                // _username is null if no name was generated in this session, for example after
                // Load with an existing non-sentinel name. In that case the stored name is kept.
                if(_username != null) {
                    LocalUser.Username = _username.ToString();
                }

                ServerUser = new ServerData.User(LocalUser);
                SignUp(callback);
            });
        }

        /// <summary>
        /// On success, every ServerUser section is replaced with an empty object and refilled from
        /// LocalUser through Populate. Access rules are then set and a forced server save pushes
        /// the data. On failure, the flow falls back to temporary offline mode.
        /// </summary>
        private static void SignUp(System.Action callback) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - SignUp()");
            }

            Server.SignUp(ServerUser, result => {
                if(result.isSuccessful) {
                    ServerUser.Social        = new ServerData.Social();
                    ServerUser.GameState     = new ServerData.GameState();
                    ServerUser.Wallet        = new ServerData.Wallet();
                    ServerUser.Support       = new ServerData.Support();
                    ServerUser.Messages      = new ServerData.Messages { MessageArray = new List<string>() };

                    ServerUser = ServerUser.Populate(LocalUser);

                    // The user, social, game-state and support objects are publicly readable but
                    // not publicly writable. The wallet gets only the owner-based ACL, with no
                    // public read.
                    ServerUser.ACL        = new ParseACL(ServerUser) { PublicReadAccess = true, PublicWriteAccess = false };
                    ServerUser.Social.ACL = new ParseACL(ServerUser) { PublicReadAccess = true, PublicWriteAccess = false };

                    ServerUser.GameState.ACL = new ParseACL(ServerUser) { PublicReadAccess = true, PublicWriteAccess = false };
                    ServerUser.Support.ACL   = new ParseACL(ServerUser) { PublicReadAccess = true, PublicWriteAccess = false };
                    ServerUser.Wallet.ACL    = new ParseACL(ServerUser);

                    // _isLoggingIn must be false here, or the forced Save below would write only
                    // the local file and skip pushing the new ServerUser.
                    _isLoggingIn = false;
                    Save(callback, true, true);
                } else {
                    if(Log.Validate(Log.Type.Server, Log.Verbosity.Warning)) {
                        Debug.LogWarning("UserController - SignUp() - Sign up failed, forcing temporary offline mode.");
                    }

                    AnalyticsEventHandler.loadException.FireEvent("Login - SignUp - " + result.error);
                    // The callback still runs, so the login chain completes and the user plays
                    // locally.
                    Reachability.TempOfflineMode();
                    
                    if(callback != null) {
                        callback();
                    }
                }
            });
        }

        private static void LogoutUser(System.Action<bool> callback) {
            Server.Logout(result => {
                if(result.isSuccessful) {
                    if(callback != null) {
                        callback(true);
                    }
                }
                else if(callback != null) {
                    callback(false);
                }
            });
        }
        #endregion

        #region <<-- LINK SOCIAL SERVICE -->>
        public static bool IsLinkedWithFacebook() {
            // Asks the server layer about the ServerUser object, not LocalUser.SocialNetworkId.
            return Server.IsLinkedWithFacebook(ServerUser);
        }

        /// <summary>
        /// Passes the number of User objects whose socialNetworkId equals the id. If the cloud call
        /// fails, the callback is never invoked.
        /// </summary>
        public static void CheckFacebookId(string socialId, System.Action<int> callback) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - CheckFacebookId()");
            }

            var cloudParams = new Dictionary<string, object> { { "Class", "User" }, { "Key", "socialNetworkId" }, { "Value", socialId } };
            Server.CloudCall<int>("countParseObject", cloudParams, result => {
                if(result.isSuccessful) {
                    callback(result.payload);
                }
            });
        }

        /// <summary>
        /// Branches on how many server accounts already own this Facebook id, combined with whether
        /// the current user is linked and which Facebook user holds the token. The result is to
        /// link, start a new account, switch account, reload, or show a conflict popup.
        /// </summary>
        public static void CheckFacebook(string userId, System.Action callback, System.Action onConflict = null) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - CheckFacebook()");
            }

            // With no current token, these three fall back to an empty string, the default
            // DateTime and an empty user id, and those values are passed on to the link and switch
            // calls.
            string accessToken = Facebook.Unity.AccessToken.CurrentAccessToken == null ? string.Empty : Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
            DateTime accessExpireTime = Facebook.Unity.AccessToken.CurrentAccessToken == null ? default(DateTime) : Facebook.Unity.AccessToken.CurrentAccessToken.ExpirationTime;
            string fbUserId = Facebook.Unity.AccessToken.CurrentAccessToken == null ? string.Empty : Facebook.Unity.AccessToken.CurrentAccessToken.UserId;

            // When the server is unreachable nothing runs, and the callback is not invoked.
            if(Reachability.IsServerReachable) {
                CheckFacebookId(userId, (linkedCount) => {
                    // No account owns the id. A user already linked to another Facebook account
                    // gets a brand-new account through ReSignUp, which is then linked and
                    // announced with a splash state. An unlinked user is linked directly.
                    if(linkedCount == 0) {
                        if(IsLinkedWithFacebook()) {
                            ReSignUp(() => {
                                LinkFacebook(userId, accessToken, accessExpireTime, () => {
                                    UserInterface.System.StateMachine.LoadNewState(new SplashState(new GenericTextPopup(I2.Loc.ScriptLocalization.Get("SPLASHFB_NewTitle"),
                                                                                                                        I2.Loc.ScriptLocalization.Get("SPLASHFB_New"),
                                                                                                                        I2.Loc.ScriptLocalization.Get("SPLASHFB_Continue"))));
                                });
                            });
                        } else {
                            LinkFacebook(userId, accessToken, accessExpireTime, callback);
                        }
                    } else if(IsLinkedWithFacebook() && (fbUserId != LocalUser.SocialNetworkId)) {
                        SwitchFacebookUser(userId, accessToken, accessExpireTime, () => {
                            UserInterface.System.StateMachine.LoadNewState(new SplashState(new GenericTextPopup(I2.Loc.ScriptLocalization.Get("SPLASHFB_ExistingTitle"),
                                                                                                                I2.Loc.ScriptLocalization.Get("SPLASHFB_Existing"),
                                                                                                                I2.Loc.ScriptLocalization.Get("SPLASHFB_Continue"))));
                        });
                    } else if(IsLinkedWithFacebook() && (fbUserId == LocalUser.SocialNetworkId)) {
                        // Same Facebook user as the local record, so Load with a server fetch
                        // reconciles local and server timestamps.
                        Load(true, callback);
                    } else {
                        // Open a conflict popup
                        var service = ConflictPopup.Service.Facebook;
                        // The current user is not linked but another account owns the id. The
                        // popup gets onConflict when given, otherwise the normal callback.
                        UserInterface.System.PopupMachine.Spawn(onConflict == null ? new ConflictPopup(service, userId, callback) : new ConflictPopup(service, userId, onConflict), true);
                    }
                });
            }
        }

        public static void LinkFacebook(string socialId, string accessToken, DateTime accessTokenExpiry, System.Action callback) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - LinkFacebook()");
            }

            // Populate copies LocalUser into ServerUser before linking, so the server object
            // carries current data. On failure only a warning is logged and the callback is not
            // called.
            Server.LinkFacebookWithUser(ServerUser.Populate(LocalUser), socialId, accessToken, accessTokenExpiry, result => {
                if(result.isSuccessful) {
                    // The local record takes the id only after the server confirms the link.
                    LocalUser.SocialNetworkId = socialId;
                    SocialController.FacebookSignUpBonus(callback);
                } else {
                    if(Log.Validate(Log.Type.Server, Log.Verbosity.Warning)) {
                        Debug.LogWarning("UserController - LinkFacebook Failed with " + result.error);
                    }
                }
            });
        }

        public static bool IsLinkedWithGameService() {
            // Based only on the local record; an empty or null id counts as unlinked.
            return !string.IsNullOrEmpty(LocalUser.GameServiceId);
        }

        /// <summary>
        /// The fetchUsername cloud function returns the username of the account holding this
        /// game-service id. Callers treat null or empty as "not in use". A failed call runs
        /// failCallback instead of callback.
        /// </summary>
        public static void CheckGameServiceId(string serviceId, System.Action failCallback, System.Action<string> callback) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - CheckGameServiceId()");
            }

            var cloudParams = new Dictionary<string, object> { { "Key", "gameServiceId" }, { "Value", serviceId } };
            Server.CloudCall<string>("fetchUsername", cloudParams, result => {
                if(result.isSuccessful) {
                    callback(result.payload);
                } else {
                    if(failCallback != null) {
                        failCallback();
                    }
                }
            });
        }

        /// <summary>
        /// Writes the id locally and forces a server push. During login, _isLoggingIn makes Save
        /// write only the local file.
        /// </summary>
        public static void LinkGameService(string serviceId, System.Action callback) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - LinkGameService()");
            }

            LocalUser.GameServiceId = serviceId;
            Save(callback, true, true);
        }

        public static void CheckGameService(System.Action callback) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - CheckGameService()");
            }

            // There are three live cases: not signed into the service, or the id already matches,
            // so continue; linked to a different id, so relink to the signed-in id; not linked, so
            // ask the server who owns the signed-in id.
            if(SocialModule.GameService.Service.IsLoggedIn == false || LocalUser.GameServiceId == SocialModule.GameService.Service.UserId) {
                callback();
            } else if(SocialModule.GameService.Service.IsLoggedIn && IsLinkedWithGameService() && LocalUser.GameServiceId != SocialModule.GameService.Service.UserId) {
                LinkGameService(SocialModule.GameService.Service.UserId, callback);
            } else if(SocialModule.GameService.Service.IsLoggedIn && !IsLinkedWithGameService()) {
                // callback doubles as the failure handler, so a failed lookup continues without
                // linking.
                CheckGameServiceId(SocialModule.GameService.Service.UserId, callback, username => {
                    if(string.IsNullOrEmpty(username)) {
                        LinkGameService(SocialModule.GameService.Service.UserId, callback);
                    } else {
                        GameServiceConflict(username, callback);
                    }
                });
            } else {
                callback();
            }
        }

        /// <summary>
        /// Runs from Save and Load when there is no server session. If the local record carries a
        /// game-service id, it first checks whether another server account owns it, so that account
        /// can be adopted or offered instead of registering a duplicate.
        /// </summary>
        private static void ValidateSignUp(System.Action callback) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - CheckGameServiceSignUp()");
            }

            if(string.IsNullOrEmpty(LocalUser.GameServiceId) == false) {
                // Again callback is the failure handler: a failed lookup ends the flow without
                // registering.
                CheckGameServiceId(LocalUser.GameServiceId, callback, username => {
                    if(string.IsNullOrEmpty(username)) {
                        // GameService ID does not exist - server register
                        if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                            Debug.Log("CheckGameServiceSignUp - GameService ID not in use, register with server.");
                        }

                        RegisterWithServer(callback);
                    } else {
                        // Have conflict - server account with same ID found
                        if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                            Debug.Log("CheckGameServiceSignUp - Conflict detected.");
                        }

                        GameServiceConflict(username, callback);
                    }
                });
            } else {
                // GameService ID does not exist - server register
                if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                    Debug.Log("CheckGameServiceSignUp - User has not linked with a GameService, register with server.");
                }

                RegisterWithServer(callback);
            }
        }

        private static void GameServiceConflict(string username, System.Action callback) {
            // A fresh local account has nothing to lose, so the server account is adopted without
            // asking. Otherwise the player chooses through a popup.
            if(GameStateController.IsFreshAccount()) {
                // Local data is empty
                if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                    Debug.Log("GameServiceConflict - Local account is empty, pull cloud data.");
                }

                RetrieveGameServiceAccount(username, callback);
            } else {
                // Local data has progress - Conflict
                if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                    Debug.Log("GameServiceConflict - Local account has progress, show conflict popup.");
                }

                var service = ConflictPopup.Service.GooglePlay;
                UserInterface.System.PopupMachine.Spawn(new ConflictPopup(service, username, callback), false);
            }
        }

        /// <summary>
        /// Deletes the server account named by the current LocalUser.Username, logs in with
        /// Facebook, adopts that session user as ServerUser, and force-saves so local data is
        /// pushed onto it. If either step fails, the callback runs with nothing changed locally.
        /// </summary>
        public static void OverwriteFacebookAccount(string userId, string accessToken, DateTime accessTokenExpiry, System.Action callback) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - OverwriteServerAccount()");
            }

            // CurrentServerUsername
            var cloudParams = new Dictionary<string, object> { { "Key", "username" }, { "Value", LocalUser.Username } };
            Server.CloudCall<ServerResult>("deleteUser", cloudParams, result => {
                if(result.isSuccessful) {
                    Server.LoginWithFacebook(userId, accessToken, accessTokenExpiry, loginResult => {
                        if(loginResult.isSuccessful) {
                            LocalUser.SocialNetworkId = userId;
                            ServerUser = Server.FetchCurrentUser();

                            Save(callback, true, true);
                        } else if(callback != null) {
                            callback();
                        }
                    });
                } else if(callback != null) {
                    callback();
                }
            });
        }

        /// <summary>
        /// Same deletion and login as the overwrite above, but data flows the other way:
        /// FetchUserData pulls the Facebook account's server data into LocalUser, then system info
        /// is recorded.
        /// </summary>
        public static void RetrieveFacebookAccount(string userId, string accessToken, DateTime accessTokenExpiry, System.Action callback) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - RetrieveFacebookAccount()");
            }

            var cloudParams = new Dictionary<string, object> { { "Key", "username" }, { "Value", LocalUser.Username } };
            Server.CloudCall<ServerResult>("deleteUser", cloudParams, result => {
                if(result.isSuccessful) {
                    Server.LoginWithFacebook(userId, accessToken, accessTokenExpiry, facebookResult => {
                        if(facebookResult.isSuccessful) {
                            ServerUser = Server.FetchCurrentUser();
                            FetchUserData(() => SupportController.RecordSystemInfo(callback));
                        } else if(callback != null) {
                            callback();
                        }
                    });
                } else {
                    if(Log.Validate(Log.Type.Server, Log.Verbosity.Error)) {
                        Debug.LogWarning("RetrieveFacebookAccount() : Failed to retrieve user account with : " + result.error);
                    }

                    if(callback != null) {
                        callback();
                    }
                }
            });
        }

        /// <summary>
        /// Does not delete the current server account. ServerUser is refetched and data pulled
        /// whatever the logout and login results were.
        /// </summary>
        public static void SwitchFacebookUser(string userId, string accessToken, DateTime accessTokenExpiry, System.Action callback) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - SwitchFacebookUser()");
            }

            Server.Logout(logoutResult => {
                Server.LoginWithFacebook(userId, accessToken, accessTokenExpiry, loginResult => {
                    ServerUser = Server.FetchCurrentUser();
                    FetchUserData(callback);
                });
            });
        }

        /// <summary>
        /// Mirrors OverwriteFacebookAccount, but logs into the target account with its username and
        /// DerivePassword, then pushes local data onto it.
        /// </summary>
        public static void OverwriteGameServiceAccount(string username, System.Action callback) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - OverwriteGameServiceAccount()");
            }

            // CurrentServerUsername
            var cloudParams = new Dictionary<string, object> { { "Key", "username" }, { "Value", LocalUser.Username } };
            Server.CloudCall<ServerResult>("deleteUser", cloudParams, result => {
                if(result.isSuccessful) {
                    Server.Login(username, DerivePassword(username), loginResult => {
                        if(loginResult.isSuccessful) {
                            ServerUser = Server.FetchCurrentUser();
                            Save(callback, true, true);
                        } else {
                            if(Log.Validate(Log.Type.Server, Log.Verbosity.Error)) {
                                Debug.LogError("UserController - OverwriteGameServiceAccount() : User Login Failed");
                            }

                            if(callback != null) {
                                callback();
                            }
                        }
                    });
                } else if(callback != null) {
                    callback();
                }
            });
        }

        /// <summary>
        /// Login to the target account proceeds whatever the deleteUser result was. On success the
        /// target's server data replaces local data.
        /// </summary>
        public static void RetrieveGameServiceAccount(string username, System.Action callback) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - RetrieveGameServiceAccount()");
            }

            // CurrentServerUsername
            var cloudParams = new Dictionary<string, object> { { "Key", "username" }, { "Value", LocalUser.Username } };
            Server.CloudCall<ServerResult>("deleteUser", cloudParams, result => {
                Server.Login(username, DerivePassword(username), loginResult => {
                    if(loginResult.isSuccessful) {
                        ServerUser = Server.FetchCurrentUser();
                        FetchUserData(() => SupportController.RecordSystemInfo(callback));
                    } else {
                        if(Log.Validate(Log.Type.Server, Log.Verbosity.Error)) {
                            Debug.LogError("UserController - OverwriteGameServiceAccount() : User Login Failed");
                        }

                        if(callback != null) {
                            callback();
                        }
                    }
                });
            });
        }
        #endregion

        #region <<-- LOAD & SAVE -->>
        /// <summary>
        /// saveServerUser asks for a server push as well. forceServerSave skips the interval and
        /// change-count throttle. Server work happens only when not logging in and the server is
        /// reachable; otherwise the callback runs right after the local write.
        /// </summary>
        public static void Save(System.Action callback = null, bool saveServerUser = false, bool forceServerSave = false) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - Save()");
            }

            // With no LocalUser there is nothing to write, and the callback is not invoked.
            if(LocalUser == null) {
                return;
            }

            // One timestamp is used for both records, so after a pushed save Load sees equal times
            // and does nothing.
            DateTime modifiedAt = DateTime.UtcNow;

            SaveLocalUser(modifiedAt, () => {
                bool saveServer = saveServerUser;

                if(_isLoggingIn == false && saveServer && Reachability.IsServerReachable) {
                    // No ServerUser or no live session: instead of saving, sign-up is validated,
                    // which may register the user or raise a game-service conflict.
                    if(ServerUser == null || !IsUserLoggedIn()) {
                        ValidateSignUp(callback);
                    } else {
                        if(forceServerSave == false) {
                            // A non-forced push needs both conditions. The last server save must
                            // be older than the configured interval, and LocalUser must report
                            // changes. For example, with a 300 s interval and a save 120 s ago,
                            // the push is skipped.
                            TimeSpan intervalLimit = TimeSpan.FromSeconds(ConfigController.Config.UserSaveInterval);

                            if(DateTime.UtcNow - ServerUser.ModifiedAt > intervalLimit) {
                                if(LocalUser.FetchChangesCount() == 0) {
                                    if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                                        Debug.Log("UserController - Save() : ServerUser does not require save, no differences with LocalUser.");
                                    }
                                    saveServer = false;
                                } else {
                                    if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                                        Debug.Log("UserController - Save() : ServerUser requires save, differences detected with LocalUser.");
                                    }

                                    // The change count is reset before the push is issued, so
                                    // changes made while the save is in flight count toward the
                                    // next one.
                                    LocalUser.ResetChangesCount();
                                }
                            } else {
                                if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                                    Debug.Log("UserController - Save() - ServerUser has been saved too recently to save again.");
                                }
                                saveServer = false;
                            }
                        }

                        if(saveServer || forceServerSave) {
                            // forceServerSave bypasses any skip decided above.
                            SaveServerUser(modifiedAt, callback);
                        } else if(callback != null) {
                            callback();
                        }
                    }
                } else if(callback != null) {
                    callback();
                }
            });
        }

        /// <summary>
        /// Stamps ServerUser, copies LocalUser into it through Populate, and saves. The callback
        /// runs after the save result arrives, whatever its outcome.
        /// </summary>
        private static void SaveServerUser(DateTime modifiedAt, System.Action callback = null) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - SaveServerUser()");
            }

            ServerUser.ModifiedAt = modifiedAt;

            if(callback != null) {
                Server.SaveUser(ServerUser.Populate(LocalUser), result => { callback(); });
            } else {
                Server.SaveUser(ServerUser.Populate(LocalUser));
            }
        }

        /// <summary>
        /// Runs synchronously: records diagnostics, stamps the time, serializes and writes the
        /// whole record to the "LocalUser" file, then calls back immediately.
        /// </summary>
        private static void SaveLocalUser(DateTime modifiedAt, System.Action callback) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - SaveLocalUser()");
            }

            SupportController.RecordDiagnostics();

            LocalUser.ModifiedAt = modifiedAt;

            FileIO.WriteToDisk(FileIO.Serialize(LocalUser, true), "LocalUser", string.Empty);

            if(callback != null) {
                callback();
            }
        }

        /// <summary>
        /// Reads LocalUser from disk and ServerUser from the cached session. When reachable, it
        /// either reconciles timestamps with the server or, for a fetch-less or offline user, goes
        /// through ValidateSignUp. When unreachable, it continues at once.
        /// </summary>
        public static void Load(bool fetchServerUser, System.Action callback) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - Load()");
            }

            LocalUser = FileIO.Deserialize<LocalData.User>(FileIO.ReadFromDisk<byte[]>("LocalUser", string.Empty), true);

            ServerUser = Server.FetchCurrentUser();

            if(Reachability.IsServerReachable) {
                if(fetchServerUser && !IsOfflineUser()) {
                    if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                        Debug.Log("UserController - Load(): LocalUser modifiedAt: " + LocalUser.ModifiedAt);
                    }
                    
                    // If you have a server user, verify timestamp - call on it to fetch timestamp
                    var cloudParams = new Dictionary<string, object> { { "Class", "User" }, { "Key", "username" }, { "Value", LocalUser.Username } };
                    // Compares the server's stored time with the local one. For example, server
                    // 12:05 against local 12:00 pulls server data; server 12:00 against local
                    // 12:05 pushes local data; equal times leave both alone.
                    Server.CloudCall<DateTime>("fetchUserModifiedAt", cloudParams, result => {
                        if(result.isSuccessful) {
                            if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                                Debug.Log("UserController - Load() : ServerUser modifiedAt: " + result.payload);
                            }

                            DateTime date = result.payload;

                            int dateResult = DateTime.Compare(date, LocalUser.ModifiedAt);

                            if(dateResult > 0) {
                                if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                                    Debug.Log("UserController - Load() : Fetch server user data.");
                                }

                                if(callback != null) {
                                    FetchUserData(callback);
                                } else {
                                    FetchUserData();
                                }
                            } else if(dateResult < 0) {
                                if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                                    Debug.Log("UserController - Load() : Update server user data.");
                                }

                                // Pushes with the local timestamp rather than now, so afterwards
                                // both records carry the same time.
                                SaveServerUser(LocalUser.ModifiedAt, callback);
                            } else {
                                if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                                    Debug.Log("UserController - Load() : Local & server user data match.");
                                }

                                if(callback != null) {
                                    callback();
                                }
                            }
                        } else {
                            if(Log.Validate(Log.Type.Server, Log.Verbosity.Error)) {
                                Debug.LogError("UserController - Load() : Misc error: " + result.error);
                            }

                            // A failed timestamp lookup is reported, and the flow continues with
                            // the local data as loaded.
                            AnalyticsEventHandler.loadException.FireEvent("Login - Load - " + result.error);

                            if(callback != null) {
                                callback();
                            }
                        }
                    });
                } else {
                    if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                        Debug.Log("UserController - Load() : Offline User, sign up with server.");
                    }

                    ValidateSignUp(callback);
                } 
            } else if(callback != null) {
                callback();
            }
        }

        private static void LogoutAndRegister(System.Action callback) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - LogoutAndRegister()");
            }

            Server.Logout(logoutResult => {
                if(logoutResult.isSuccessful) {
                    if(!string.IsNullOrEmpty(LocalUser.SocialNetworkId)) {
                        LocalUser.SocialNetworkId = string.Empty;
                    }

                    ServerUser = Server.FetchCurrentUser();
                    RegisterWithServer(callback);
                } else {
                    if(Log.Validate(Log.Type.Server, Log.Verbosity.Warning)) {
                        Debug.LogWarning("UserController - LogoutAndRegister() - Logout failed.");
                    }

                    callback();
                }
            });
        }

        /// <summary>
        /// Copies identity fields, the timestamp and every section from the server record into
        /// LocalUser, mirrors them back into ServerUser, updates lives and saves locally. The
        /// callback runs whether or not the fetch succeeded.
        /// </summary>
        private static void FetchUserData(System.Action callback = null) {
            if(Log.Validate(Log.Type.Server, Log.Verbosity.Entry)) {
                Debug.Log("UserController - FetchUserData() for : " + ServerUser.Username);
            }

            Server.FetchUser(ServerUser.Username, result => {
                if(result.isSuccessful) {
                    LocalUser.Username = result.payload.Username;
                    LocalUser.SocialNetworkId = result.payload.SocialNetworkId;
                    LocalUser.GameServiceId = result.payload.GameServiceId;

                    LocalUser.ModifiedAt = result.payload.ModifiedAt;

                    // Each section is filled in place, so LocalUser and its nested objects must
                    // already exist.
                    LocalUser.Social.Populate(result.payload.Social);
                    LocalUser.GameState.Populate(result.payload.GameState);
                    LocalUser.Wallet.Populate(result.payload.Wallet);
                    LocalUser.Support.Populate(result.payload.Support);

                    ServerUser = ServerUser.Populate(LocalUser);

                    // Passes the server's last-modified time, so lives can be restored for the
                    // time since that save.
                    LifeTracker.CalculateLifeRestore(result.payload.ModifiedAt);

                    // Save writes only the local file here, but it stamps LocalUser.ModifiedAt
                    // with the current time. That replaces the server time copied above, so the
                    // local record now looks newer and a later Load would push rather than pull.
                    Save();

                    if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                        Debug.Log("FetchUserData() - User data successfully fetched.");
                    }
                } else if(Log.Validate(Log.Type.Server, Log.Verbosity.Error)) {
                    Debug.Log("FetchUserData() - Failed to fetch User Data : " + result.error);
                }

                if(callback != null) {
                    callback();
                }
            });
        }
        #endregion
    }
}

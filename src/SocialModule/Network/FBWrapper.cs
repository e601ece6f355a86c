/*
 * Wraps the Facebook Unity SDK behind the module's authentication, social network and social
 * service interfaces: start-up, login, loading the current user and friends, profile pictures,
 * permission tracking, feed and photo posts, and app requests. Every result comes back through
 * caller-supplied callbacks, with SDK errors and raw responses packed into Result objects. Two
 * pieces of state are shared across calls. _permissions is a local map of permission states,
 * rebuilt from the current access token by SyncPermissions after each login and read by
 * GetPermission to decide whether to open a login dialog. _friendRegister maps friend ids to user
 * objects and is filled by RetrieveFriends; the picture methods use it as an avatar cache. Init
 * must finish before the other SDK calls, and a login runs RetrieveUser and then SyncPermissions
 * before it calls back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;
using UnityEngine;

namespace SocialModule.Network
{
    public class FBWrapper : IAuthenticate, ISocialNetwork, ISocialService
    {
        /// <summary>
        /// Local view of one permission. Unassigned covers both "never asked" and "not present in
        /// the access token's granted list".
        /// </summary>
        public enum PermissionState
        {
            Unassigned,
            Granted,
            Declined
        }

        /// <summary>
        /// Friend id to user object. It stays null until RetrieveFriends succeeds and is replaced
        /// wholesale on each success. The picture code writes fetched textures into these entries
        /// and reads them back as a cache.
        /// </summary>
        Dictionary<string, ISocialUser> _friendRegister;
        /// <summary>
        /// The keys in this initializer are the only keys the map ever has. ClearPermissions and
        /// Logout copy these keys, and SyncPermissions only updates keys that already exist.
        /// </summary>
        Dictionary<string, PermissionState> _permissions = new Dictionary<string, PermissionState>
    {
        {"public_profile",      PermissionState.Unassigned},
        {"email",               PermissionState.Unassigned},
        {"user_friends",        PermissionState.Unassigned},
        {"publish_actions",     PermissionState.Unassigned},
        {"user_birthday",       PermissionState.Unassigned},
        {"user_location",       PermissionState.Unassigned},
        {"user_photos",         PermissionState.Unassigned},
        {"user_likes",          PermissionState.Unassigned}
    };

        /// <summary>
        /// Used whenever a caller passes no dimensions: a 128 by 128 "square" picture.
        /// </summary>
        PictureDimentions _defaultAvatarDimensions = new PictureDimentions(PictureSize.square, 128, 128);

        #region IAuthenticate requirements

        public bool Initialised
        {
            get { return FB.IsInitialized; }
        }

        public bool IsLoggedIn
        {
            get { return FB.IsLoggedIn; }
        }

        /// <summary>
        /// Empty string when there is no access token, which is the state before login and after
        /// logout.
        /// </summary>
        public string UserId
        {
            get { return AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.UserId : string.Empty; }
        }

        public ISocialUser User
        {
            get;
            private set;
        }

        public ISocialUser[] Friends
        {
            get;
            private set;
        }

        public ISocialUser[] InvitableFriends
        {
            get;
            private set;
        }

        public PictureDimentions PictureDimentions
        {
            get { return _defaultAvatarDimensions; }
        }

        public string Birthday { get; private set; }
        public string Gender { get; private set; }

        public string NetworkName
        {
            get { return "Facebook"; }
        }

        #endregion

        #region Initialisation

        /// <summary>
        /// The callback runs only after FB.Init completes. If the SDK restores an existing session,
        /// the user is loaded and permissions are synced before the callback; otherwise the
        /// callback gets an empty Result at once.
        /// </summary>
        public void Init(Action<Result> callback)
        {
            FB.Init(() =>
            {
                if (FB.IsLoggedIn)
                {
                    RetrieveUser((assignUserResult, user) =>
                    {
                        SyncPermissions();

                        if (callback != null)
                            callback(assignUserResult);

                    });
                }
                else
                {
                    if (callback != null)
                        callback(new Result());
                }

                // This runs in the same init callback, right after RetrieveUser is started, so app
                // activation does not wait for the user request to return.
                ActivateApp();
            }, null);
        }

        /// <summary>
        /// Does nothing until the SDK reports it is initialised.
        /// </summary>
        public void ActivateApp()
        {
            if (Initialised)
            {
                FB.ActivateApp();
            }
        }

        #endregion

        #region Login

        /// <summary>
        /// Asks only for user_friends. The callback receives the User property, which is still null
        /// if loading the user failed.
        /// </summary>
        public void Login(Action<Result, ISocialUser> callback)
        {
            Login(new List<string>() { "user_friends" }, ((result) =>
            {
                callback(result, User);

            }));
        }

        /// <summary>
        /// Success path: a read-permission login, then (when assignUser is true) loading the user,
        /// then syncing local permissions from the new token, then the callback. When assignUser is
        /// false, the user is not loaded, permissions are still synced, and the callback gets a
        /// Result built from the login's empty error.
        /// </summary>
        public void Login(IEnumerable<string> permissions, Action<Result> callBack = null, bool assignUser = true)
        {
            FB.LogInWithReadPermissions(permissions, loginResult =>
            {
                if (string.IsNullOrEmpty(loginResult.Error))
                {
                    if (assignUser)
                    {
                        // refreshFromFacebook keeps its default of false here, so if User is
                        // already set from an earlier session, that cached user is returned
                        // instead of a fresh /me fetch.
                        RetrieveUser(((assignUserResult, user) =>
                        {
                            Debug.Log(assignUserResult.error + " " + string.IsNullOrEmpty(assignUserResult.error));
                            SyncPermissions();

                            // A user that failed to load reports its error; a missing picture
                            // still counts as success.
                            if (callBack != null)
                                callBack(user != null ? new Result() : assignUserResult);
                        }));

                    }
                    else
                    {
                        SyncPermissions();
                        if (callBack != null)
                            callBack(new Result(loginResult.Error, string.Empty));
                    }

                }
                else
                {
                    if (callBack != null)
                        callBack(new Result(loginResult.Error, string.Empty));
                }
            });
        }

        #endregion

        #region Retrieval

        /// <summary>
        /// Retrieves the user. Set refreshFromFacebook to true to get a fresh one.
        /// </summary>
        public void RetrieveUser(Action<Result, ISocialUser> callBack = null, bool refreshFromFacebook = false, PictureDimentions picDimensions = null)
        {
            // The network is used only when a refresh is requested or no user is cached yet.
            // Otherwise the cached User is returned synchronously.
            if (refreshFromFacebook || User == null)
            {
                FB.API("/me", HttpMethod.GET, result =>
                {
                    var error = result.Error;
                    if (string.IsNullOrEmpty(error))
                    {
                        Debug.Log("Retrieved User: " + result.RawResult + "\n Fetching Profile Pic");

                        // ParseUser also sets Birthday and Gender as a side effect, so those
                        // properties change whenever the user is refetched.
                        User = ParseUser(result.RawResult);

                        if (User == null)
                        {
                            if (callBack != null)
                                callBack(new Result("Failed to deserialise the user", string.Empty), User);

                            return;
                        }

                        // The picture request uses the new user's id and the caller's dimensions,
                        // or the defaults when none are given. The callback's Result carries the
                        // picture request's error, but the user object is delivered either way.
                        RetrieveProfilePicture(User.Id, picDimensions,
                            (profileResult, texture) =>
                            {
                                // A Unity Object tested as a bool is false when it is null, so a
                                // failed picture leaves any existing Avatar in place.
                                if (texture)
                                    User.Avatar = texture;

                                if (callBack != null)
                                    callBack(profileResult, User);
                            });
                    }
                    else
                    {
                        Debug.Log("Could not retrieve user. Error: " + error);
                        if (callBack != null)
                            callBack(new Result(error, string.Empty), User);
                    }

                });
            }
            else if (callBack != null)
            {
                callBack(new Result(), User);
            }
        }

        /// <summary>
        /// With redirect set to "true" the endpoint returns image data, which the SDK exposes as
        /// pictureResult.Texture. The numbers are turned into strings by concatenation and the enum
        /// by its name. The defaults give height "128", type "square" and width "128".
        /// </summary>
        private void RetrieveProfilePicture(string userId, PictureDimentions picDimensions, Action<Result, Texture2D> callBack = null)
        {
            if (picDimensions == null)
                picDimensions = _defaultAvatarDimensions;

            var queryParams = new Dictionary<string, string>()
        {
            {"redirect", "true"},
            {"height", picDimensions.height + string.Empty},
            {"type", picDimensions.size.ToString()},
            {"width", picDimensions.width + string.Empty}
        };

            FB.API(userId + "/picture", HttpMethod.GET, pictureResult =>
            {
                // When the id belongs to a cached friend, that friend's Avatar is overwritten with
                // the result's texture. This happens even when the request failed and the texture
                // is null.
                if (_friendRegister != null && _friendRegister.ContainsKey(userId))
                    _friendRegister[userId].Avatar = pictureResult.Texture;

                if (callBack != null)
                    callBack(new Result(pictureResult.Error, string.Empty), pictureResult.Texture);
            }, queryParams);
        }

        /// <summary>
        /// Retrieves a profile pic
        /// </summary>
        public void RetrieveProfilePicture(string id, Action<Result, Texture2D> callback = null)
        {
            // Cache first. A texture found in the friend register or on the current user is
            // returned immediately, with no request.
            var tex = CachedProfilePic(id);

            if (tex != null)
            {
                if (callback != null)
                    callback(new Result(), tex);
                return;
            }

            // On a cache miss the picture is fetched at the default dimensions. If the id is a
            // registered friend, the fetched texture is stored back onto that friend.
            RetrieveProfilePicture(id, _defaultAvatarDimensions, callback);
        }

        /// <summary>
        /// The friend register is checked before the current user. A cached entry whose Avatar is
        /// still null also returns null, which sends the caller to the network.
        /// </summary>
        Texture2D CachedProfilePic(string id)
        {
            if (_friendRegister != null && _friendRegister.ContainsKey(id))
                return _friendRegister[id].Avatar;

            // Before the user is loaded there is no cached picture for your own id.
            if (id == UserId && User != null)
                return User.Avatar;

            return null;
        }

        #endregion

        #region Logout
        /// <summary>
        /// Resets User, Friends and every permission to Unassigned, then logs out of the SDK.
        /// _friendRegister, InvitableFriends, Birthday and Gender are not touched, so cached friend
        /// avatars survive a logout.
        /// </summary>
        public void Logout()
        {
            User = null;
            Friends = null;

            // The keys are copied into a new dictionary rather than written into the one being
            // enumerated.
            var newlist = new Dictionary<string, PermissionState>();
            foreach (var item in _permissions)
            {
                newlist.Add(item.Key, PermissionState.Unassigned);
            }

            _permissions = newlist;

            FB.LogOut();
        }
        #endregion

        #region Permissions

        /// <summary>
        /// Matches the signatures of FB.LogInWithReadPermissions and
        /// FB.LogInWithPublishPermissions, so GetPermission can take either one.
        /// </summary>
        delegate void PermissionRequester(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null);

        void GetReadPermission(string permission, bool askIfDenied, Action<Result, bool> callback)
        {
            GetPermission(permission, askIfDenied, FB.LogInWithReadPermissions, callback);
        }

        void GetPublishPermission(string permission, bool askIfDenied, Action<Result, bool> callback)
        {
            GetPermission(permission, askIfDenied, FB.LogInWithPublishPermissions, callback);
        }

        /// <summary>
        /// Three cases. If the permission is Declined and askIfDenied is false, the callback
        /// reports failure at once. If it is not Granted, a login dialog asks for it, permissions
        /// are resynced, and the callback gets an empty Result plus whether the permission is now
        /// granted. If it is Granted, the callback gets true without a request. The callback is
        /// invoked without a null check, so callers must supply one.
        /// </summary>
        void GetPermission(string permission, bool askIfDenied, PermissionRequester requester, Action<Result, bool> callback)
        {
            if (!askIfDenied && CheckPermissionState(permission) == PermissionState.Declined)
            {
                callback(new Result("User denied permission for " + permission, string.Empty), false);
            }
            else if (CheckPermissionState(permission) != PermissionState.Granted)
            {
                requester(new List<string>() { permission }, result =>
                {
                    SyncPermissions();

                    // The Result is empty even when the login dialog itself failed. Only the bool
                    // shows whether the permission was obtained.
                    callback(new Result(), CheckPermissionState(permission) == PermissionState.Granted);
                });
            }
            else
            {
                Debug.Log("Permission for " + permission + " granted");
                callback(new Result(), true);
            }
        }

        /// <summary>
        /// Names outside the initial key set always read as Unassigned, because SyncPermissions
        /// updates only existing keys.
        /// </summary>
        PermissionState CheckPermissionState(string permission)
        {
            if (_permissions.ContainsKey(permission))
                return _permissions[permission];

            return PermissionState.Unassigned;
        }
        #endregion

        #region Messaging

        #region Feed Share

        /// <param name="toId">The Facebook ID for the user to share with</param>
        /// <param name="linkName">The Link Name</param>
        /// <param name="linkCaption">The Link Caption <b>Only displayed if picture is also included</b></param>
        /// <param name="linkDescription">The Link Description</param>
        /// <param name="picture">The Url for the Picture associated with the post</param>
        public void Post(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, Action<Result> callback = null)
        {
            // Empty strings become null Uris. A non-empty string that is not an absolute URI makes
            // the Uri constructor throw before any share is attempted.
            var linkUri = string.IsNullOrEmpty(link) ? null : new Uri(link);
            var pictureUri = string.IsNullOrEmpty(picture) ? null : new Uri(picture);

            // The callback gets the SDK's error and raw response unchanged.
            FB.FeedShare(toId, linkUri, linkName, linkCaption, linkDescription, pictureUri, mediaSource, shareResult =>
            {
                if (callback != null)
                    callback(new Result(shareResult.Error, shareResult.RawResult));
            });
        }

        /// <summary>
        /// Request user's permission to share this link on Facebook.
        /// </summary>
        public void PostMessage(string toId = "", string title = "", string caption = null, string description = null, string imageTileURL = null, string link = null, Action<Result> callback = null)
        {
            // Maps title, caption, description and image URL onto Post's link name, link caption,
            // link description and picture.
            Post(toId, linkName: title, linkCaption: caption, linkDescription: description, picture: imageTileURL, actionLink: link, callback: result =>
            {
                if (callback != null)
                    callback(result);
            });
        }

        #endregion

        #region Feed Publish

        /// <summary>
        /// Posts to feed in Open Graph format.
        /// </summary>
        public void PostViaGraph(string toId, string message = "", string title = "", string description = "", string pictureURL = "", Action<Result> callback = null)
        {
            // askIfDenied is true, so the publish dialog is shown even when the permission is
            // recorded as Declined.
            GetPublishPermission("publish_actions", true, (result, hasPermission) =>
            {
                // The post goes out only when the permission check reports both the permission and
                // no error. Otherwise the check's own Result is forwarded.
                if (hasPermission && string.IsNullOrEmpty(result.error))
                {
                    // These fields are sent as the request parameters of the feed POST. The target
                    // id appears both in the path and in "to", and the app id comes from the
                    // initialised SDK.
                    var param = new Dictionary<string, string>()
                {
                    { "to",  toId },
                    {"message", message},
                    {"description", description},
                    {"name", title},
                    {"picture", pictureURL},
                    {"app_id",  FB.AppId}
                };

                    FB.API(string.Format("/{0}/feed", toId), HttpMethod.POST, postResult =>
                    {
                        Debug.LogError("Tried to post on wall, error: " + postResult.Error + " text  " + postResult.RawResult);
                        if (callback != null)
                            callback(new Result(postResult.Error, postResult.RawResult));
                    }, param);
                }
                else
                {
                    if (callback != null)
                        callback(result);
                }
            });
        }

        /// <summary>
        /// Posts a picture on the users wall
        /// </summary>
        public void PostPhoto(byte[] image, string imageName, string message, Action<Result> callback = null, string toId = "me")
        {
            // Unlike PostViaGraph, this branch checks only hasPermission and not the Result's
            // error.
            GetPublishPermission("publish_actions", true, (result, hasPermission) =>
            {
                if (hasPermission)
                {
                    PostPhotoApproved(image, imageName, message, callback, toId);
                }
                else
                {
                    if (callback != null)
                        callback(result);
                }
            });
        }
        /// <summary>
        /// Builds a multipart form with the bytes in an "image" field under the given file name,
        /// plus a "message" field. It posts to "&lt;toId&gt;/photos", which is "me/photos" by
        /// default.
        /// </summary>
        private void PostPhotoApproved(byte[] image, string imageName, string message, Action<Result> callback, string toId)
        {
            var wwwForm = new WWWForm();
            wwwForm.AddBinaryData("image", image, imageName);
            wwwForm.AddField("message", message);

            FB.API(toId + "/photos", HttpMethod.POST, result =>
            {
                if (result.Error == null)
                {
                    Debug.Log("Uploaded Screen Shot " + result.RawResult);
                }
                else
                {
                    Debug.Log("Couldn't upload screen shot. Error: " + result.Error);
                }

                if (callback != null)
                    callback(new Result(result.Error, result.RawResult));

            }, wwwForm);
        }

        #endregion

        #region Feed Link

        /// <summary>
        /// Request user's permission to share this link on Facebook.
        /// </summary>
        public void PostLink(string link, string linkTitle = "", string linkCaption = "", string linkDescription = "", string imageTileURL = "", string secondaryLink = "", string toId = "", Action<Result> callback = null)
        {
            // Passes the arguments positionally, so imageTileURL becomes Post's picture, while
            // secondaryLink is passed as actionLink.
            Post(toId, link, linkTitle, linkCaption, linkDescription, imageTileURL, actionLink: secondaryLink, callback: result =>
            {
                if (callback != null)
                    callback(result);
            });
        }

        public void SendRequest(string message, string to = "", string title = "", Action<Result, bool> callback = null)
        {
            // A single recipient is wrapped in a one-element array. An empty `to` gives an array
            // holding one empty string.
            var arr = new string[] { to };

            SendGroupRequest(message, arr, title, (result, cancelled) =>
            {
                if (callback != null)
                    callback(result, cancelled);
            });
        }

        /// <summary>
        /// Invites a number of Facebook users to play the game. Use the invitable friends property to get a list of users you can invite
        /// </summary>
        public void SendGroupRequest(string message, string[] toArr, string title = "", Action<Result, bool> callback = null)
        {
            // No filters, exclusions or recipient limit, and empty data. The bool passed to the
            // callback is true when the raw response text contains "canceled".
            FB.AppRequest(message, toArr, null, null, null, string.Empty, title, result =>
            {
                Debug.Log("Result Text: " + result.RawResult);
                if (callback != null)
                    callback(new Result(result.Error, result.RawResult), result.RawResult.Contains("canceled"));
            });
        }


        /// <summary>
        /// A method that allows open invites, filters etc to be set. Should be used for testing only
        /// </summary>
        public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", Action<Result> callback = null)
        {
            // Exposes every FB.AppRequest option. Because it is static, it can be called without
            // an instance.
            FB.AppRequest(message, to, filters, excludeIds, maxRecipients, data, title, result =>
            {
                if (callback != null)
                    callback(new Result(result.Error, result.RawResult));
            });
        }
        #endregion
        #endregion

        #region Retrieval Functions

        public void RetrieveFriends(Action<Result, ISocialUser[]> callBack)
        {
            // No permission is requested before the friends call, unlike RetrieveInvitableFriends.
            RetrieveFriendsApproved(callBack);
        }

        void RetrieveFriendsApproved(Action<Result, ISocialUser[]> callBack)
        {
            FB.API("/me/friends", HttpMethod.GET, userResult =>
            {
                var error = userResult.Error;
                if (error == null)
                {
                    Friends = ParseFriends(userResult.RawResult);

                    // The register is rebuilt from scratch on each success. Dictionary.Add throws
                    // an ArgumentException if the response lists the same id twice.
                    _friendRegister = new Dictionary<string, ISocialUser>();
                    for (var i = 0; i < Friends.Length; i++)
                    {
                        _friendRegister.Add(Friends[i].Id, Friends[i]);
                    }

                    if (callBack != null)
                        callBack(new Result(), Friends);
                }
                else
                {
                    if (callBack != null)
                        callBack(new Result(error, string.Empty), null);
                }
            });
        }

        public void RetrieveInvitableFriends(Action<Result, ISocialUser[]> callBack)
        {
            // askIfDenied is false, so a Declined user_friends permission fails immediately
            // without showing a dialog.
            GetReadPermission("user_friends", false, (result, hasPermission) =>
            {
                if (hasPermission)
                {
                    RetrieveInvitableFriendsApproved(callBack);
                }
                else
                {
                    if (callBack != null)
                        callBack(result, null);
                }
            });
        }

        void RetrieveInvitableFriendsApproved(Action<Result, ISocialUser[]> callBack)
        {
            FB.API("/me/invitable_friends", HttpMethod.GET, userResult =>
            {
                var error = userResult.Error;
                if (error == null)
                {
                    // Invitable friends also carry a picture URL parsed from each entry, but they
                    // are not added to _friendRegister, so the picture cache never finds them.
                    InvitableFriends = ParseInvitableFriends(userResult.RawResult);

                    if (callBack != null)
                        callBack(new Result(string.Empty, string.Empty), InvitableFriends);
                }
                else
                {
                    if (callBack != null)
                        callBack(new Result(error, string.Empty), null);
                }
            });
        }

        public void RetrieveProfileBirthday(Action<Result, string> callBack = null)
        {
            // A Declined user_birthday permission ends here with an empty string and the
            // permission check's Result.
            GetReadPermission("user_birthday", false, (result, hasPermission) =>
            {
                if (hasPermission)
                {
                    RetrieveProfileBirthdayApproved(callBack);
                }
                else
                {
                    if (callBack != null)
                        callBack(result, string.Empty);
                }
            });
        }

        private void RetrieveProfileBirthdayApproved(Action<Result, string> callBack = null)
        {
            // The callback receives the raw JSON response, not a parsed date, and the Birthday
            // property is not updated.
            FB.API("me?fields=birthday", HttpMethod.GET, result =>
            {
                if (callBack != null)
                    callBack(new Result(result.Error, string.Empty), result.RawResult);
            });
        }

        public void LikesPage(string pageId, Action<Result, bool> callBack)
        {
            GetReadPermission("user_likes", false, (result, hasPermission) =>
            {
                if (hasPermission)
                {
                    LikesPageAppoved(pageId, callBack);
                }
                else
                {
                    if (callBack != null)
                        callBack(result, false);
                }
            });
        }
        private void LikesPageAppoved(string pageId, Action<Result, bool> callBack)
        {
            // liked stays false when the request errors. Otherwise it is true when the likes
            // lookup for this page returns a non-empty data array.
            FB.API("me/likes/" + pageId, HttpMethod.GET, result =>
            {
                bool liked = false;
                if (result.Error == null)
                {
                    liked = ParsePage(result.RawResult);
                }
                else
                {
                    Debug.Log("Could Not Retrieve Like Status. Error: " + result.Error);
                }

                if (callBack != null)
                    callBack(new Result(result.Error, string.Empty), liked);
            });
        }

        #endregion

        #region General Functions

        /// <summary>
        /// Clears the permissions locally
        /// </summary>
        public void ClearPermissions()
        {
            // Only the local map is reset. The grants on the Facebook account are unchanged.
            var newlist = new Dictionary<string, PermissionState>();
            foreach (var item in _permissions)
            {
                newlist.Add(item.Key, PermissionState.Unassigned);
            }

            _permissions = newlist;
        }

        /// <summary>
        /// Deletes the users access token and the permissions they have granted
        /// </summary>
        public void ClearAccountPermissions()
        {
            // Asks the Graph API to revoke all of the app's permissions, then logs out locally
            // whether or not that request succeeded.
            FB.API("me/permissions", HttpMethod.DELETE, result =>
            {
                Debug.Log("clear permissions: " + result.Error + " | text: " + result.RawResult);
                Logout();
            });
        }

        /// <summary>
        /// Syncs the permission settings with the ones on the account managed by Facebook; Takes users who have revoked permission online and uses them locally.
        /// </summary>
        public void SyncPermissions()
        {
            // Without an access token the local map is left as it is, not cleared.
            if (AccessToken.CurrentAccessToken == null)
            {
                Debug.Log("Current Access Token in null. Can't sync permissions");
                return;
            }

            // After the reset, only permissions listed in the token become Granted and everything
            // else stays Unassigned. For example, a token holding public_profile, user_friends and
            // some permission not in the map marks those two Granted and ignores the third.
            ClearPermissions();

            foreach (var perm in AccessToken.CurrentAccessToken.Permissions)
            {
                if (_permissions.ContainsKey(perm))
                {
                    _permissions[perm] = PermissionState.Granted;
                }
            }
        }

        /// <summary>
        /// Only the exact lowercase strings "granted" and "declined" map to a state. Anything else,
        /// including null, becomes Unassigned.
        /// </summary>
        PermissionState StringToPermissionState(string value)
        {
            switch (value)
            {
                case "granted":
                    return PermissionState.Granted;
                case "declined":
                    return PermissionState.Declined;
                default:
                    return PermissionState.Unassigned;
            }
        }

        #endregion

        #region Json Parsers

        /// <summary>
        /// Missing fields fall back to defaults: empty id, name and birthday, and "unset" gender.
        /// The input must be a JSON object, because any other value leaves obj null.
        /// </summary>
        ISocialUser ParseUser(string json)
        {
            var obj = Json.Deserialize(json) as Dictionary<string, object>;

            Birthday = obj.ContainsKey("birthday") ? obj["birthday"].ToString() : string.Empty;
            Gender = obj.ContainsKey("gender") ? obj["gender"].ToString() : "unset";

            if (Log.Validate(Log.Type.Social, Log.Verbosity.Info))
                Debug.Log("birthday : " + Birthday + " gender: " + Gender);

            return new SocialUser(obj.ContainsKey("id") ? obj["id"].ToString() : string.Empty, obj.ContainsKey("name") ? obj["name"].ToString() : string.Empty);
        }

        /// <summary>
        /// Expects {"data":[{"id":...,"name":...},...]} and reads only that array. A missing key
        /// throws a KeyNotFoundException.
        /// </summary>
        ISocialUser[] ParseFriends(string json)
        {
            var friends = new List<ISocialUser>();

            var obj = Json.Deserialize(json) as Dictionary<string, object>;
            var fblist = (List<object>)obj["data"];
            for (int i = 0; i < fblist.Count; i++)
            {
                var dictionary = (Dictionary<string, object>)fblist[i];

                friends.Add(new SocialUser(
                    dictionary["id"].ToString(), dictionary["name"].ToString()));
            }

            return friends.ToArray();
        }

        /// <summary>
        /// Same layout as the friends response, except that each entry also needs a nested picture
        /// object, whose URL is passed to SocialUser.
        /// </summary>
        ISocialUser[] ParseInvitableFriends(string json)
        {
            var friends = new List<ISocialUser>();

            var obj = Json.Deserialize(json) as Dictionary<string, object>;
            var fblist = (List<object>)obj["data"];
            for (int i = 0; i < fblist.Count; i++)
            {
                var dictionary = (Dictionary<string, object>)fblist[i];

                var url = ParsePictureUrl((Dictionary<string, object>)dictionary["picture"]);
                friends.Add(new SocialUser(
                    dictionary["id"].ToString(), dictionary["name"].ToString(),url));
            }

            return friends.ToArray();
        }

        /// <summary>
        /// Reads picture.data.url. For {"data":{"url":"u"}} it returns "u".
        /// </summary>
        string ParsePictureUrl(Dictionary<string, object> json)
        {
            var obj = (Dictionary<string, object>)json["data"];
            return obj["url"].ToString();
        }

        /// <summary>
        /// A non-empty data array means the page is among the user's likes.
        /// </summary>
        bool ParsePage(string json)
        {
            var obj = Json.Deserialize(json) as Dictionary<string, object>;
            var fblist = (List<object>)obj["data"];
            return fblist.Count > 0;
        }

        /// <summary>
        /// Turns a Graph permissions list such as [{"permission":"email","status":"granted"}] into
        /// a map from name to status string. A repeated permission name makes Add throw.
        /// </summary>
        Dictionary<string, string> ParsePermissions(string json)
        {
            var permissions = new Dictionary<string, string>();

            var obj = Json.Deserialize(json) as Dictionary<string, object>;
            var fblist = (List<object>)obj["data"];
            for (int i = 0; i < fblist.Count; i++)
            {
                var dictionary = (Dictionary<string, object>)fblist[i];
                permissions.Add(dictionary["permission"].ToString(),
                    dictionary["status"].ToString());
            }

            return permissions;
        }

        #endregion
    }

    /// <summary>
    /// Plain holder for a picture request. The size enum's name becomes the "type" query value, and
    /// width and height become their decimal strings.
    /// </summary>
    public class PictureDimentions
    {
        public PictureSize size;
        public int width;
        public int height;

        public PictureDimentions(PictureSize size, int width, int height)
        {
            this.size = size;
            this.width = width;
            this.height = height;
        }
    }
}

/*
 * Wraps Parse SDK calls for user accounts, login and Facebook links, generic object queries, cloud
 * functions and remote config behind the IServer methods, so callers get results through callbacks
 * instead of SDK tasks. Most methods follow one path: start an SDK async operation, attach a
 * ContinueWith continuation, then hand a ServerResult with isSuccessful, error and an optional
 * payload to the callback through ThreadManager.SendToMainThread. Failures pass through
 * Server.ValidateException to fill error and through Server.Exception to be reported. The SDK's
 * cached ParseUser.CurrentUser is the shared state: login, sign-up and Facebook login set it,
 * Logout clears it, and FetchCurrentUser and IsUserLoggedIn read it. DeleteUser is the one chained
 * flow, a FetchUser by username followed by a delete of the fetched object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Parse;

namespace ParseModule
{
    /// <summary>
    /// Declares no fields of its own, so all state lives in the Parse SDK statics (current user,
    /// current config) or in the objects the caller passes in.
    /// </summary>
    public class ParseWrapper : IServer
    {
        #region User
        #region User_FetchUser
        /// <summary>
        /// Looks up the _User row with the exact given username and hands the first match to the
        /// callback as a ServerData.User.
        /// </summary>
        public void FetchUser(string username, Action<ServerResult<ParseModule.ServerData.User>> callback)
        {
            ParseQuery<ParseModule.ServerData.User> parseQuery = new ParseQuery<ParseModule.ServerData.User>("_User");
            // Each Include asks the server to return the pointed-to object inside the same
            // response, so social, gameState, wallet and support arrive with their fields filled
            // rather than as bare pointers that would need another fetch.
            parseQuery = parseQuery.Include("social");
            parseQuery = parseQuery.Include("gameState");
            parseQuery = parseQuery.Include("wallet");
            parseQuery = parseQuery.Include("support");
            parseQuery = parseQuery.WhereEqualTo("username", username);
            // In the Parse SDK, FirstAsync faults when no row matches, so an unknown username ends
            // in the failure branch with isSuccessful false, not in a success with a null payload.
            parseQuery.FirstAsync().ContinueWith(task => {
                // The result is created in the continuation but filled only inside the main-thread
                // lambda that captures it, so both branches set every field they use before the
                // callback reads it.
                ServerResult<ParseModule.ServerData.User> result = new ServerResult<ParseModule.ServerData.User>();
                // A cancelled task takes the failure branch too; task.Exception is null for a
                // cancelled task, so ValidateException and Exception receive null in that case.
                if(task.IsFaulted || task.IsCanceled) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        // The error is stored and reported before the callback runs, so the caller
                        // already sees result.error set when its code executes.
                        result.error = Server.ValidateException(task.Exception);
                        Server.Exception(task.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    // task.Result is read only after the fault and cancel checks, because reading
                    // Result on a faulted task rethrows its exception.
                    result.payload = task.Result;
                    callback(result);
                });
            });
        }
        #endregion

        #region User_DeleteUser
        public void DeleteUser(string username, Action<ServerResult> callback)
        {
            // If the fetch fails, the callback gets the fetch's error, so a caller waiting on
            // DeleteUser hears back when the user cannot be found or the query errors.
            FetchUser(username, (ServerResult<ParseModule.ServerData.User> result) =>
            {
                // The delete starts from inside FetchUser's main-thread callback, so the two
                // server calls run strictly one after the other: find the user by username, then
                // delete exactly the object that was found.
                if(result.isSuccessful)
                {
                    // DeleteAsync runs on the fetched object itself, so its objectId from the
                    // query identifies the row to remove; the outcome is reported in the same
                    // success/failure shape as FetchUser.
                    result.payload.DeleteAsync().ContinueWith(task => {
                        ServerResult serverResult = new ServerResult();
                        if(task.IsFaulted || task.IsCanceled) {
                            ThreadManager.SendToMainThread(() => {
                                serverResult.isSuccessful = false;
                                serverResult.error = Server.ValidateException(task.Exception);
                                Server.Exception(task.Exception);
                                callback(serverResult);
                            });
                            return;
                         }

                        ThreadManager.SendToMainThread(() => {
                            serverResult.isSuccessful = true;
                            callback(serverResult);
                        });
                    });
                }
                else
                {
                    // FetchUser has already reported the exception through Server.Exception and is
                    // already on the main thread, so this branch only copies its error into a
                    // plain ServerResult and calls back directly.
                    callback(new ServerResult { isSuccessful = false, error = result.error });
                }
            });
        }
        #endregion

        #region User_SaveUser
        /// <summary>
        /// Saves without telling any caller the outcome: a faulted save is reported through
        /// Server.Exception on the main thread, and a cancelled or successful save produces no
        /// report.
        /// </summary>
        public void SaveUser(ParseUser serverUser)
        {
            serverUser.SaveAsync().ContinueWith(t =>
            {
                if(t.IsFaulted)
                {
                    ThreadManager.SendToMainThread(() => {
                        Server.Exception(t.Exception);
                    });
                }
            });
        }

        /// <summary>
        /// The result carries no payload; the caller already holds the ParseUser being saved, and
        /// success or failure is all that is passed on.
        /// </summary>
        public void SaveUser(ParseUser serverUser, Action<ServerResult> callback)
        {
            serverUser.SaveAsync().ContinueWith(t =>
            {
                ServerResult result = new ServerResult();
                if(t.IsFaulted || t.IsCanceled) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    callback(result);
                });
            });
        }
        #endregion
        #endregion

        #region Login
        /// <summary>
        /// Reads the SDK's cached session user without a network call. The as cast yields null both
        /// when nobody is logged in and when the current user is not a ServerData.User instance, so
        /// a null return does not tell those two cases apart.
        /// </summary>
        public ParseModule.ServerData.User FetchCurrentUser()
        {
            // The username is logged only when a user exists, which keeps the null case from
            // throwing on the Username access.
            if(ParseUser.CurrentUser != null) {
                Debug.Log(ParseUser.CurrentUser.Username);
            }
            return ParseUser.CurrentUser as ParseModule.ServerData.User;
        }

        #region Login_Login
        /// <summary>
        /// On success the SDK makes the logged-in account ParseUser.CurrentUser; the callback
        /// carries only success or failure, so callers read the user afterwards through
        /// FetchCurrentUser.
        /// </summary>
        public void Login(string username, string password , Action<ServerResult> callback)
        {
            ParseUser.LogInAsync(username, password).ContinueWith(t => {
                ServerResult result = new ServerResult();
                if(t.IsFaulted || t.IsCanceled) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    callback(result);
                });
            });
        }
        #endregion

        #region Login_Logout
        /// <summary>
        /// The callback is optional; when it is null the logout still runs, but its outcome is
        /// dropped before any result is built or any exception is reported.
        /// </summary>
        public void Logout(Action<ServerResult> callback = null)
        {
            ParseUser.LogOutAsync().ContinueWith(t => {
                if(callback == null) return;
                // The result is created on the main thread, and each branch then queues a further
                // main-thread action to fill it in and call back.
                ThreadManager.SendToMainThread(() => {
                    ServerResult result = new ServerResult();
                    if(t.IsFaulted || t.IsCanceled) {
                        ThreadManager.SendToMainThread(() => {
                            result.isSuccessful = false;
                            result.error = Server.ValidateException(t.Exception);
                            Server.Exception(t.Exception);
                            callback(result);
                        });
                        return;
                    }
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = true;
                        callback(result);
                    });
                });
            });
        }
        #endregion

        #region Login_SignUp
        /// <summary>
        /// SignUpAsync registers the user with the fields the caller set on it beforehand, such as
        /// username and password; in the Parse SDK a successful sign-up also makes that user the
        /// current user, which IsUserLoggedIn then reflects.
        /// </summary>
        public void SignUp(ParseUser serverUser, Action<ServerResult> callback)
        {
            serverUser.SignUpAsync().ContinueWith(t => {
                ThreadManager.SendToMainThread(() => {
                    ServerResult result = new ServerResult();
                    if(t.IsFaulted || t.IsCanceled) {
                        ThreadManager.SendToMainThread(() => {
                            result.isSuccessful = false;
                            result.error = Server.ValidateException(t.Exception);
                            Server.Exception(t.Exception);
                            callback(result);
                        });
                        return;
                    }
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = true;
                        callback(result);
                    });
                });
            });
        }
        #endregion

        #region Login_RequestPasswordReset
        /// <summary>
        /// The returned task is neither awaited nor continued, so the method returns at once and
        /// reports nothing about whether the reset email request succeeded.
        /// </summary>
        public void RequestPasswordReset(string email)
        {
            ParseUser.RequestPasswordResetAsync(email);
        }
        #endregion

        #region Login_IsUserLoggedIn
        /// <summary>
        /// True exactly when the SDK holds a cached current user; no request is made to the server.
        /// </summary>
        public bool IsUserLoggedIn()
        {
            return ParseUser.CurrentUser != null;
        }
        #endregion

        #region Login_LoginWithFacebook
        /// <summary>
        /// ParseFacebookUtils.LogInAsync logs in the Parse user linked to this Facebook id using
        /// the given token and its expiry, creating a linked user when none exists; on success that
        /// user becomes ParseUser.CurrentUser.
        /// </summary>
        public void LoginWithFacebook(string userId, string accessToken, DateTime accessTokenExpiry, Action<ServerResult> callback)
        {
            ParseFacebookUtils.LogInAsync(userId, accessToken, accessTokenExpiry).ContinueWith(t => {
                ThreadManager.SendToMainThread(() =>{
                ServerResult result = new ServerResult();
                if(t.IsFaulted || t.IsCanceled) {
                    ThreadManager.SendToMainThread(()=>{
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);

                    });
                    return;
                }
                    ThreadManager.SendToMainThread(()=> {
                        result.isSuccessful = true;
                        callback(result);
                    });
                });
            });
        }
        #endregion

        #region Login_SignUpWithFacebook
        /// <summary>
        /// Issues the same ParseFacebookUtils.LogInAsync call as LoginWithFacebook, so in the shown
        /// code both methods have the same effect: the Facebook identity is logged in, with a new
        /// linked user made if none exists yet.
        /// </summary>
        public void SignUpWithFacebook(string userId, string accessToken, DateTime accessTokenExpiry, Action<ServerResult> callback)
        {
            ParseFacebookUtils.LogInAsync(userId, accessToken, accessTokenExpiry).ContinueWith(t => {
                ThreadManager.SendToMainThread(() => {
                    ServerResult result = new ServerResult();
                    if(t.IsFaulted || t.IsCanceled) {
                        ThreadManager.SendToMainThread(() => {
                            result.isSuccessful = false;
                            result.error = Server.ValidateException(t.Exception);
                            Server.Exception(t.Exception);
                            callback(result);
                        });
                        return;
                    }
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = true;
                        callback(result);
                    });
                });
            });
        }
        #endregion

        #region Login_IsLinkedWithFacebook
        /// <summary>
        /// Checks the user's locally held auth data for a Facebook entry and returns at once
        /// without a server round trip.
        /// </summary>
        public bool IsLinkedWithFacebook (ParseUser serverUser)
        {
            return ParseFacebookUtils.IsLinked(serverUser);
        }
        #endregion

        #region Login_LinkFacebookWithUser
        /// <summary>
        /// Attaches the Facebook identity to an already existing Parse user, so a later
        /// LoginWithFacebook with the same Facebook id reaches this account instead of creating a
        /// new one.
        /// </summary>
        public void LinkFacebookWithUser(ParseUser serverUser, string userId, string accessToken, DateTime accessTokenExpiry, Action<ServerResult> callback)
        {
            ParseFacebookUtils.LinkAsync(serverUser, userId, accessToken, accessTokenExpiry).ContinueWith(t => {
                ThreadManager.SendToMainThread(() => {
                    ServerResult result = new ServerResult();
                    if(t.IsFaulted || t.IsCanceled) {
                        ThreadManager.SendToMainThread(() => {
                            result.isSuccessful = false;
                            result.error = Server.ValidateException(t.Exception);
                            Server.Exception(t.Exception);
                            callback(result);
                        });
                        return;
                    }
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = true;
                        callback(result);
                    });
                });
            });
        }
        #endregion

        #region Login_UnLinkFacebookWithUser
        /// <summary>
        /// Removes the Facebook auth data from the user on the server; after a successful unlink,
        /// IsLinkedWithFacebook returns false for that user.
        /// </summary>
        public void UnLinkFacebookWithUser(ParseUser serverUser, Action<ServerResult> callback)
        {
            ParseFacebookUtils.UnlinkAsync(serverUser).ContinueWith(t => {
                ThreadManager.SendToMainThread(() => {
                    ServerResult result = new ServerResult();
                    if(t.IsFaulted || t.IsCanceled) {
                        ThreadManager.SendToMainThread(() => {
                            result.isSuccessful = false;
                            result.error = Server.ValidateException(t.Exception);
                            Server.Exception(t.Exception);
                            callback(result);
                        });
                        return;
                    }
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = true;
                        callback(result);
                    });
                });
            });
        }
        #endregion
        #endregion

        #region ParseObject
        #region ParseObject_FetchObject
        /// <summary>
        /// Generic single-row lookup: T1 is the type of the compared value and T2 the ParseObject
        /// type handed back. Example: className "Item", field "owner", value "abc" returns the
        /// first Item row whose owner equals "abc".
        /// </summary>
        public void FetchObject<T1, T2>(string className , string field, T1 value, Action<ServerResult<T2>> callback)
            where T2 : ParseObject
        {
            ParseQuery<T2> parseQuery = new ParseQuery<T2>(className);
            parseQuery = parseQuery.WhereEqualTo(field, value);
            // As in FetchUser, FirstAsync faults when nothing matches, so a missing row and a
            // network error both arrive as isSuccessful false and only error tells them apart.
            parseQuery.FirstAsync().ContinueWith(task => {
                ServerResult<T2> result = new ServerResult<T2>();
                if(task.IsFaulted || task.IsCanceled) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(task.Exception);
                        Server.Exception(task.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    result.payload = task.Result;
                    callback(result);
                });
            });
        }
        #endregion

        #region ParseObject_FetchObjects
        /// <summary>
        /// WhereContainedIn matches rows whose field equals any element of value; for example value
        /// ["a", "b"] returns rows whose field is "a" or "b", and an empty list matches no rows. No
        /// limit is set, so the query's default result limit caps the number of rows.
        /// </summary>
        public void FetchObjects<T1, T2>(string className , string field, List<T1> value, Action<ServerResult<IList<T2>>> callback)
            where T2 : ParseObject
        {
            ParseQuery<T2> parseQuery = new ParseQuery<T2>(className);
            parseQuery = parseQuery.WhereContainedIn(field, value);
            parseQuery.FindAsync().ContinueWith(task => {
                ServerResult<IList<T2>> result = new ServerResult<IList<T2>>();
                if(task.IsFaulted || task.IsCanceled) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(task.Exception);
                        Server.Exception(task.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    // The SDK's result is copied into a new List so the callback gets its own
                    // mutable list; a null result stays null.
                    result.payload = task.Result != null ? new List<T2>(task.Result) : null;
                    callback(result);
                });
            });
        }
        #endregion

        #region ParseObject_CountObject
        /// <summary>
        /// Counts through the SDK's count query, so no rows are downloaded and the count is not
        /// capped by the query's result limit.
        /// </summary>
        public void CountObject<T>(string className , string field, T value, Action<ServerResult<int>> callback)
        {
            // ParseObject.GetQuery builds an untyped query on className, so rows of any class can
            // be counted without a ParseObject subclass type argument.
            ParseQuery<ParseObject> parseQuery = ParseObject.GetQuery(className).WhereEqualTo(field, value);
            // A count of zero is still a success with payload 0, unlike FetchObject, where no
            // match leads to the failure branch.
            parseQuery.CountAsync().ContinueWith(task => {
                ServerResult<int> result = new ServerResult<int>();
                if(task.IsFaulted || task.IsCanceled) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(task.Exception);
                        Server.Exception(task.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    result.payload = task.Result;
                    callback(result);
                });
            });
        }
        #endregion

        #region ParseObject_SaveObject
        /// <summary>
        /// Saves without a callback and without Server.Exception; the outcome appears only in the
        /// log, and only when Info-level server logging is enabled.
        /// </summary>
        public void SaveObject(ParseObject parseObject)
        {
            parseObject.SaveAsync().ContinueWith(t => {
                // IsCompleted is also true for faulted and cancelled tasks, so those are ruled out
                // before the success message is logged.
                if (!t.IsFaulted && !t.IsCanceled && Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                    Debug.Log("ParseWrapper : Parse object successfully saved.");
                }
                else {
                        // This branch is also reached after a successful save when Info logging is
                        // off; the check is repeated so that case logs nothing. Example: save
                        // succeeds, logging off, the first condition is false, this Validate is
                        // false, and nothing is printed.
                        if (Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
                            Debug.Log("ParseWrapper : Failed to save parse object.");
                    }
                }
            });
        }

        /// <summary>
        /// Same save as above, but success or failure goes to the callback with the error filled
        /// in; there is no payload because the caller already holds the object.
        /// </summary>
        public void SaveObject(ParseObject parseObject, Action<ServerResult> callback)
        {
            parseObject.SaveAsync().ContinueWith(t => {
                ServerResult result = new ServerResult();
                if(t.IsFaulted || t.IsCanceled) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    callback(result);
                });
            });
        }
        #endregion

        #region ParseObject_DeleteObject
        /// <summary>
        /// On success the row is gone from the server while the caller's ParseObject instance still
        /// exists in memory.
        /// </summary>
        public void DeleteObject(ParseObject parseObject, Action<ServerResult> callback)
        {
            parseObject.DeleteAsync().ContinueWith(t => {
                ServerResult result = new ServerResult();
                if(t.IsFaulted || t.IsCanceled) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    callback(result);
                });
            });
        }
        #endregion
        #endregion

        #region DownloadableContent
        #endregion

        #region ParseCloud
        #region ParseCloud_CallFunctionAsyncStaticString
        /// <summary>
        /// Finds the next announcement the client has not yet seen that applies to the given
        /// platform; the result may be null when none qualifies.
        /// </summary>
        public void FetchAnnouncement(List<string> seenAnnouncements, string currentPlatform, Action<ServerResult<ParseModule.ServerData.Announcement>> callback)
        {
            ParseQuery<ParseModule.ServerData.Announcement> parseQuery = new ParseQuery<ParseModule.ServerData.Announcement>("Announcement");
            // Rows whose objectId is in seenAnnouncements are skipped; an empty list skips
            // nothing.
            parseQuery = parseQuery.WhereNotContainedIn("objectId", seenAnnouncements);
            // Ascending order, so the lowest priority value comes first. Example: unseen A with
            // priority 2 and B with priority 1, both for this platform, gives B.
            parseQuery = parseQuery.OrderBy("priority");
            // In the Parse SDK WhereContains is a substring match on a string field, so a row
            // matches when its platforms value contains currentPlatform as text.
            parseQuery = parseQuery.WhereContains("platforms", currentPlatform);
            // FirstOrDefaultAsync yields null instead of faulting when nothing matches, so "no
            // announcement left" is a success with a null payload, not an error.
            parseQuery.FirstOrDefaultAsync().ContinueWith(task => {
                ServerResult<ParseModule.ServerData.Announcement> result = new ServerResult<ParseModule.ServerData.Announcement>();
                if(task.IsFaulted || task.IsCanceled) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(task.Exception);
                        Server.Exception(task.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    result.payload = task.Result;
                    callback(result);
                });
            });
        }
        #endregion

        #region ParseCloud_CallFunctionAsync
        /// <summary>
        /// The CloudCall overloads share the same name and arguments and differ only in the
        /// callback's result type, which is also the type argument given to CallFunctionAsync;
        /// callers pick one through the declared type of their callback. This overload keeps only
        /// success or failure and drops the string the function returns.
        /// </summary>
        public void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult> callback)
        {
            ParseCloud.CallFunctionAsync<string>(functionName, dict).ContinueWith(t => {
                ServerResult result = new ServerResult();
                // The failure branch runs when the task is faulted, for example when the cloud
                // function throws or the request fails; the callback then receives error set and
                // no payload.
                if(t.IsFaulted) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    callback(result);
                });
            });
        }

        /// <summary>
        /// For cloud functions that return a whole number, such as a count or an amount.
        /// </summary>
        public void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<int>> callback)
        {
            ParseCloud.CallFunctionAsync<int>(functionName, dict).ContinueWith(t => {
                ServerResult<int> result = new ServerResult<int>();
                if(t.IsFaulted) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    // The payload is the function's return value after the SDK converts it to int.
                    result.payload = t.Result;
                    callback(result);
                });
            });
        }

        /// <summary>
        /// Same flow for a float result.
        /// </summary>
        public void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<float>> callback)
        {
            ParseCloud.CallFunctionAsync<float>(functionName, dict).ContinueWith(t => {
                ServerResult<float> result = new ServerResult<float>();
                if(t.IsFaulted) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    result.payload = t.Result;
                    callback(result);
                });
            });
        }

        /// <summary>
        /// Same call as the first overload, but here the returned string is kept as the payload
        /// instead of being dropped.
        /// </summary>
        public void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<string>> callback)
        {
            ParseCloud.CallFunctionAsync<string>(functionName, dict).ContinueWith(t => {
                ServerResult<string> result = new ServerResult<string>();
                if(t.IsFaulted) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    result.payload = t.Result;
                    callback(result);
                });
            });
        }

        /// <summary>
        /// Returns the function's result as a plain ParseObject, for callers that read fields by
        /// key rather than through a typed subclass.
        /// </summary>
        public void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<ParseObject>> callback)
        {
            ParseCloud.CallFunctionAsync<ParseObject>(functionName, dict).ContinueWith(t => {
                ServerResult<ParseObject> result = new ServerResult<ParseObject>();
                if(t.IsFaulted) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    result.payload = t.Result;
                    callback(result);
                });
            });
        }

        /// <summary>
        /// Typed counterpart of FetchAnnouncement for announcements chosen on the server side by a
        /// cloud function.
        /// </summary>
        public void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<ParseModule.ServerData.Announcement>> callback)
        {
            ParseCloud.CallFunctionAsync<ParseModule.ServerData.Announcement>(functionName, dict).ContinueWith(t => {
                ServerResult<ParseModule.ServerData.Announcement> result = new ServerResult<ParseModule.ServerData.Announcement>();
                if(t.IsFaulted) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    result.payload = t.Result;
                    callback(result);
                });
            });
        }

        /// <summary>
        /// The function's return value is converted to a DateTime by the SDK and placed in the
        /// payload.
        /// </summary>
        public void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<DateTime>> callback)
        {
            ParseCloud.CallFunctionAsync<DateTime>(functionName, dict).ContinueWith(t => {
                ServerResult<DateTime> result = new ServerResult<DateTime>();
                if(t.IsFaulted) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    result.payload = t.Result;
                    callback(result);
                });
            });
        }

        /// <summary>
        /// Returns a ServerData.User produced by a cloud function, which lets the server pick or
        /// build the user object rather than the client query.
        /// </summary>
        public void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<ParseModule.ServerData.User>> callback)
        {
            ParseCloud.CallFunctionAsync<ParseModule.ServerData.User>(functionName, dict).ContinueWith(t => {
                ServerResult<ParseModule.ServerData.User> result = new ServerResult<ParseModule.ServerData.User>();
                if(t.IsFaulted) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    result.payload = t.Result;
                    callback(result);
                });
            });
        }

        /// <summary>
        /// Each element of the returned list is a byte array exactly as the SDK converted it; the
        /// list is passed on without copying.
        /// </summary>
        public void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<IList<byte[]>>> callback)
        {
            ParseCloud.CallFunctionAsync<IList<byte[]>>(functionName, dict).ContinueWith(t => {
                ServerResult<IList<byte[]>> result = new ServerResult<IList<byte[]>>();
                if(t.IsFaulted) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    result.payload = t.Result;
                    callback(result);
                });
            });
        }

        /// <summary>
        /// List of integers returned by the function, passed on as the SDK gives it.
        /// </summary>
        public void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<IList<int>>> callback)
        {
            ParseCloud.CallFunctionAsync<IList<int>>(functionName, dict).ContinueWith(t => {
                ServerResult<IList<int>> result = new ServerResult<IList<int>>();
                if(t.IsFaulted) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    result.payload = t.Result;
                    callback(result);
                });
            });
        }

        /// <summary>
        /// List of strings returned by the function, passed on as the SDK gives it.
        /// </summary>
        public void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<IList<string>>> callback)
        {
            ParseCloud.CallFunctionAsync<IList<string>>(functionName, dict).ContinueWith(t => {
                ServerResult<IList<string>> result = new ServerResult<IList<string>>();
                if(t.IsFaulted) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    result.payload = t.Result;
                    callback(result);
                });
            });
        }

        /// <summary>
        /// Four levels of nested lists of floats, passed on without copying or flattening, so a
        /// caller indexes the payload as [a][b][c][d].
        /// </summary>
        public void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<IList<IList<IList<IList<float>>>>>> callback)
        {
            ParseCloud.CallFunctionAsync<IList<IList<IList<IList<float>>>>>(functionName, dict).ContinueWith(t => {
                ServerResult<IList<IList<IList<IList<float>>>>> result = new ServerResult<IList<IList<IList<IList<float>>>>>();
                if(t.IsFaulted) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    result.payload = t.Result;
                    callback(result);
                });
            });
        }

        /// <summary>
        /// List of ConsumableProduct objects returned by the function; the same flow is repeated
        /// below for the other product lists and asset metadata.
        /// </summary>
        public void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<IList<ParseModule.ServerData.ConsumableProduct>>> callback)
        {
            ParseCloud.CallFunctionAsync<IList<ParseModule.ServerData.ConsumableProduct>>(functionName, dict).ContinueWith(t => {
                ServerResult<IList<ParseModule.ServerData.ConsumableProduct>> result = new ServerResult<IList<ParseModule.ServerData.ConsumableProduct>>();
                if(t.IsFaulted) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    result.payload = t.Result;
                    callback(result);
                });
            });
        }

        /// <summary>
        /// Same flow for a list of DurableProduct objects.
        /// </summary>
        public void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<IList<ParseModule.ServerData.DurableProduct>>> callback)
        {
            ParseCloud.CallFunctionAsync<IList<ParseModule.ServerData.DurableProduct>>(functionName, dict).ContinueWith(t => {
                ServerResult<IList<ParseModule.ServerData.DurableProduct>> result = new ServerResult<IList<ParseModule.ServerData.DurableProduct>>();
                if(t.IsFaulted) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    result.payload = t.Result;
                    callback(result);
                });
            });
        }

        /// <summary>
        /// Same flow for a list of CompositeProduct objects.
        /// </summary>
        public void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<IList<ParseModule.ServerData.CompositeProduct>>> callback)
        {
            ParseCloud.CallFunctionAsync<IList<ParseModule.ServerData.CompositeProduct>>(functionName, dict).ContinueWith(t => {
                ServerResult<IList<ParseModule.ServerData.CompositeProduct>> result = new ServerResult<IList<ParseModule.ServerData.CompositeProduct>>();
                if(t.IsFaulted) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    result.payload = t.Result;
                    callback(result);
                });
            });
        }

        /// <summary>
        /// Same flow for a list of AnimalProduct objects.
        /// </summary>
        public void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<IList<ParseModule.ServerData.AnimalProduct>>> callback)
        {
            ParseCloud.CallFunctionAsync<IList<ParseModule.ServerData.AnimalProduct>>(functionName, dict).ContinueWith(t => {
                ServerResult<IList<ParseModule.ServerData.AnimalProduct>> result = new ServerResult<IList<ParseModule.ServerData.AnimalProduct>>();
                if(t.IsFaulted) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    result.payload = t.Result;
                    callback(result);
                });
            });
        }

        /// <summary>
        /// Same flow for a list of AssetMetaData objects.
        /// </summary>
        public void CloudCall(string functionName, IDictionary<string, object> dict, Action<ServerResult<IList<ParseModule.ServerData.AssetMetaData>>> callback)
        {
            ParseCloud.CallFunctionAsync<IList<ParseModule.ServerData.AssetMetaData>>(functionName, dict).ContinueWith(t => {
                ServerResult<IList<ParseModule.ServerData.AssetMetaData>> result = new ServerResult<IList<ParseModule.ServerData.AssetMetaData>>();
                if(t.IsFaulted) {
                    ThreadManager.SendToMainThread(() => {
                        result.isSuccessful = false;
                        result.error = Server.ValidateException(t.Exception);
                        Server.Exception(t.Exception);
                        callback(result);
                    });
                    return;
                }
                ThreadManager.SendToMainThread(() => {
                    result.isSuccessful = true;
                    result.payload = t.Result;
                    callback(result);
                });
            });
        }
        #endregion
        #endregion

        #region ParseConfig
        #region ParseConfig_FetchConfig
        /// <summary>
        /// Returns the SDK's cached config at once, with no network call; its values are whatever
        /// the SDK holds from earlier fetches.
        /// </summary>
        public ParseConfig FetchConfig()
        {
            return ParseConfig.CurrentConfig;
        }
        #endregion

        #region ParseConfig_RetrieveConfig
        /// <summary>
        /// Fetches the config from the server. The callback always receives a ParseConfig and no
        /// success flag: the fresh config on success, or the cached CurrentConfig when the fetch
        /// faults.
        /// </summary>
        public void RetrieveConfig(Action<ParseConfig> callback)
        {
            ParseConfig.GetAsync().ContinueWith(t =>
            {
                if(t.IsFaulted) {
                    ThreadManager.SendToMainThread(() => {
                        // The fallback config is handed to the callback before the exception is
                        // reported, so the caller can go on with cached values even while the
                        // failure is being logged.
                        callback(ParseConfig.CurrentConfig);
                        Server.Exception(t.Exception);
                    });
                    return;
                }

                ThreadManager.SendToMainThread(() => {
                    // t.Result is the config just fetched from the server.
                    callback(t.Result);
                });
            });
        }
        #endregion
        #endregion
    }
}

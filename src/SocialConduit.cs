/*
 * Static hub between the game and the social network service: it initialises and logs in, caches
 * the friend list, stores and sends in-game messages, fetches and ranks friend scores, and sends
 * invites tracked as referrals. Init or Login must succeed before the friend caches exist.
 * RetrieveFriends fills Friends, friendIds, friendRegister and friendByName together, and the
 * score, message-linking and referral code then reads them. Received messages live in a lazily
 * loaded list that is written back to the "Messages" file after each change. Score fetches are
 * throttled per map by the timestamps in LastScoreRetrievedPerMap, which Logout clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using ParseModule;
using ParseModule.LocalData;
using SocialModule;
using SocialModule.Network;
using UnityEngine;

using Message = ParseModule.LocalData.Message;

/// <summary>
/// Pairs a stored message with the cached friend who sent it. CreateLinkedMessages builds these,
/// and sender is null for a "Support" message unless a friend has that id.
/// </summary>
public class LinkedMessage
{
    public Message message;
    public ISocialUser sender;

    public LinkedMessage(Message message, ISocialUser sender)
    {
        this.message = message;
        this.sender = sender;
    }

}

public static class SocialConduit
{
    /// <summary>
    /// Holds one SocialPlayer per retrieved friend in the same order as friendIds, so index i in
    /// both lists is the same friend; score results are assigned by that index.
    /// </summary>
    public static List<ISocialPlayer> Friends { get; private set; }
    /// <summary>
    /// Maps friend id to user, and when the network returns an id twice the first entry is kept. It
    /// stays null until friends are first cached.
    /// </summary>
    public static Dictionary<string, ISocialUser> friendRegister;
    /// <summary>
    /// Keyed by display name, and the first friend with a given name wins; RetreiveReferrals
    /// matches accepted referrals against it.
    /// </summary>
    public static Dictionary<string, ISocialUser> friendByName;
    public static List<string> friendIds;
    /// <summary>
    /// Ids present now but absent from the friendList.bytes saved at the last caching; null until
    /// FindNewFriends runs.
    /// </summary>
    private static List<string> newFriends;
    private static bool referralsUpdated = false;
    /// <summary>
    /// Set once a friend retrieval succeeds and never reset, so RetrievedScores can treat an empty
    /// friend list as complete.
    /// </summary>
    public static bool friendsRetrieved = false;
    private static List<Message> _messages;
    /// <summary>
    /// Whole seconds of Time.realtimeSinceStartup taken at the start of the last RetrieveMessages
    /// call.
    /// </summary>
    public static int LastMessageCheck = -10000;
    /// <summary>
    /// Reading the count loads the message file on first use.
    /// </summary>
    public static int MessageCount { get { return Messages.Count; } }
    /// <summary>
    /// Maps a map index to the whole seconds since startup when friend scores for it were last
    /// fetched; RefreshScores compares against these values.
    /// </summary>
    public static Dictionary<int, int> LastScoreRetrievedPerMap = new Dictionary<int, int>();

    private static List<Message> Messages
    {
        get
        {
            // The list is loaded from disk on first access only, and a missing file gives an empty
            // list. Later reads return the same instance that RetrieveMessages appends to.
            if (_messages == null)
            {
                _messages = FileIO.FileExists("Messages","") ? FileIO.Deserialize<List<Message>>(FileIO.ReadFromDisk<byte[]>("Messages",""), true) : new List<Message>();
            }
            return _messages;
        }

    }
    /// <summary>
    /// Rebuilt on every read, so it reflects the friend cache at that moment.
    /// </summary>
    public static List<LinkedMessage> LinkedMessages { get { return CreateLinkedMessages(Messages); } }

    /// <summary>
    /// Each read builds a new SocialPlayer from the service's current user and the local game
    /// state's scores.
    /// </summary>
    public static ISocialPlayer Player { get { return new SocialPlayer(SocialNetwork.Service.User, UserController.LocalUser.GameState.Scores); } }

    #region Network Setup

    /// <summary>
    /// When the Facebook ping fails, the service is never initialised and the callback gets a
    /// failed Result carrying the ping's last error or "Ping failed".
    /// </summary>
    public static void Init(Action<Result> callback)
    {
        if (!Facebook.FBPing.IsReachable)
        {
            if (callback != null)
            {
                callback(new global::SocialModule.Result(Facebook.FBPing.LastError ?? "Ping failed", "Ping failed so init aborted"));
            }
            return;
        }

        SocialNetwork.Service.Init(result =>
        {
            
            if (!result.Succeeded)
            {
                if (callback != null)
                {
                    callback(result);
                }
                return;
            }
            
            
            var wrapper = (FBWrapper)SocialNetwork.Service;
            if(wrapper != null)
            {
                // Calls the wrapper's ActivateApp each time the app regains focus.
                FocusDetector.OnFocusChanged += focused =>
                {
                    if (focused)
                    {
                        wrapper.ActivateApp();
                    }
                };
            }

            // With an existing session the callback receives the friend retrieval result instead
            // of the init result, so the friend caches are filled before the caller continues.
            if (SocialNetwork.Service.IsLoggedIn)
            {
                RetrieveFriends(friendResult =>
                {
                    if (callback != null)
                    {
                        callback(friendResult);
                    }
                });
                return;
            }
            
            if (callback != null)
            {
                callback(result);
            }
        });
    }
    #endregion

    #region User Management
    /// <summary>
    /// Initialises first when needed. A failed init ends with a failed Result that carries the init
    /// error, plus a null user.
    /// </summary>
    public static void Login(Action<Result, ISocialUser> callback)
    {
        if (SocialNetwork.Service.Initialised)
        {
            ResumeLogin(callback);
        }
        else
        {
            Init(result =>
            {
                if (result.Succeeded)
                {
                    ResumeLogin(callback);
                }
                else
                {
                    callback(new Result("Network not initialised, Error: " + result.error, ""), null);
                }
            });
        }

    }

    /// <summary>
    /// After a successful login the callback waits until friends are retrieved, then receives that
    /// retrieval's result together with the user. A failed login passes the login result through
    /// unchanged.
    /// </summary>
    private static void ResumeLogin(Action<Result, ISocialUser> callback)
    {
        SocialNetwork.Service.Login((result, user) =>
        {
            if (result.Succeeded)
            {
                RetrieveFriends(friendResult =>
                {
                    if (callback != null)
                    {
                        callback(friendResult, user);
                    }
                });
            }
            else
            {
                if (callback != null)
                {
                    callback(result, user);
                }
            }
        });
    }
    #endregion

    #region Messages

    /// <summary>
    /// The callback receives the total stored message count, not the number just fetched.
    /// </summary>
    public static void RetrieveMessages(Action<int> callback = null)
    {
        
        // Recorded before the fetch starts, so it marks the request time even if the fetch never
        // returns.
        LastMessageCheck = (int)(Time.realtimeSinceStartup);
        MessageController.FetchMessages(messages =>
        {
            Debug.Log("Retreived messages : " + messages.Count);
            // Filtering counts the messages already stored, so roadblock unlock limits take
            // earlier messages into account.
            messages = FilterMessages(messages);

            if (messages.Count > 0)
            {
                Messages.AddRange(messages);
                // The whole list is rewritten, not only the new messages.
                FileIO.WriteToDisk(FileIO.Serialize(Messages, true), "Messages", "");

            }
            if (callback != null)
            {
                callback(Messages.Count);
            }
        });
    }

    /// <summary>
    /// Every message whose type is not "Unlock" is kept. An "Unlock" message is kept only while the
    /// player is on a roadblock and the budget from RequiredRoadBlockPasses is still positive, and
    /// each kept one uses up one unit. Example: a budget of 2 and three unlock messages on a
    /// roadblock keeps the first two and drops the third.
    /// </summary>
    private static List<Message> FilterMessages(List<Message> messages)
    {
        List<Message> filteredMessages = new List<Message>();
        int remainingRoadBlockRequests = RequiredRoadBlockPasses();
        for (int i = 0; i < messages.Count; i++)
        {
            if (messages[i].type != "Unlock")
            {
                filteredMessages.Add(messages[i]);
                continue;
            }
            if(GameStateController.IsOnRoadblock() && remainingRoadBlockRequests > 0)
            {
                filteredMessages.Add(messages[i]);
                remainingRoadBlockRequests--;
                continue;
            }
        }
        return filteredMessages;
    }

    /// <summary>
    /// The budget is 3, minus the friends already recorded in RbFriendIDs, minus the "Unlock"
    /// messages already stored. Example: 1 recorded friend and 1 stored unlock gives 3 - 1 - 1 = 1.
    /// The result can be zero or negative, and then no further unlock gets through.
    /// </summary>
    private static int RequiredRoadBlockPasses()
    {
        int storedRoadblockPasses = 3 - GameStateController.GameState.RbFriendIDs.Count;
        int pendRoadblockPasses = 0;
        var messages = Messages;
        for (int i = 0; i < messages.Count; i++)
        {
            if (messages[i].type == "Unlock")
            {
                pendRoadblockPasses++;
            }
        }
        return storedRoadblockPasses - pendRoadblockPasses;
    }

    private static List<LinkedMessage> CreateLinkedMessages(List<Message> messages)
    {
        List<LinkedMessage> linkedMessages = new List<LinkedMessage>();
        for (int i = 0; i < messages.Count; i++)
        {
            Message message = messages[i];

            // Messages from senders not in the friend cache are dropped, except "Support"
            // messages; for those, GetFriend logs a warning and returns null.
            if (!FriendExists(message.senderId) && message.senderId != "Support")
            {
                continue;
            }

            linkedMessages.Add(new LinkedMessage(message, GetFriend(message.senderId)));
        }
        return linkedMessages;
    }

    /// <summary>
    /// Replaces the stored list with the caller's list and persists it, but only when the counts
    /// differ. A list of the same length is ignored even if its contents changed.
    /// </summary>
    public static void ReturnRetainedMessages(List<Message> messages)
    {
        
        if(Messages.Count == messages.Count)
        {
            return;
        }
        _messages = messages;
        FileIO.WriteToDisk(FileIO.Serialize(Messages, true), "Messages", "");
    }

    /// <summary>
    /// Uses the backing field directly, so the message list must already be loaded; the file is
    /// rewritten after the removal.
    /// </summary>
    public static void RemoveMessage(Message message)
    {
        _messages.Remove(message);
        FileIO.WriteToDisk(FileIO.Serialize(Messages, true), "Messages", "");
    }

    /// <summary>
    /// Reports false at once when the server is unreachable, without showing the social request.
    /// </summary>
    public static void SendMessage(string recipient, Message message, Action<bool> callback = null)
    {
        if (!Reachability.IsServerReachable)
        {
            if (callback != null)
            {
                callback(false);
            }
            return;
        }

        // The server-side copy, gating update and sound happen only when the social request shows
        // no error and was not cancelled. The callback reports the same.
        SocialNetwork.Service.SendRequest(GetMessageText(message.type), recipient, ScriptLocalization.Get("FBPOPUP_Request"), (result, cancelled) =>
        {
            Debug.Log(string.Format("Message sent: {1} error {0}", result.error,cancelled));
            if (string.IsNullOrEmpty(result.error) && !cancelled)
            {
                Debug.Log("Sending Message on parse");
                SendMessagesOnServer(new List<string>() { recipient }, message); 
                MessageTimeGating.UpdateMessageGating(recipient, message.type);
                AudioPool.Instance.PlaySound(Audio.GetClip("messageSent"));

            }
            if(callback != null)
            {
                callback(string.IsNullOrEmpty(result.error) && !cancelled);
            }
        });
    }

    /// <summary>
    /// Follows the same flow as SendMessage but for several recipients in one group request. After
    /// a success, gating is updated for each recipient and the sound plays once.
    /// </summary>
    public static void SendMessages(List<string> recipients, Message message, Action<bool> callback = null)
    {
        if (!Reachability.IsServerReachable)
        {
            if (callback != null)
            {
                callback(false);
            }
            return;
        }
        
        SocialNetwork.Service.SendGroupRequest(GetMessageText(message.type),
            recipients.ToArray(), ScriptLocalization.Get("FBPOPUP_MultiTitle"), (Result result, bool cancelled) =>
            {
                Debug.Log(string.Format("Messages sent: {1} error {0}", result.error, cancelled));
                if (string.IsNullOrEmpty(result.error) && !cancelled)
                {
                    Debug.Log("Sending Message on parse");
                    SendMessagesOnServer(recipients, message);
                    for (int i = 0; i < recipients.Count; i++)
                    {
                        MessageTimeGating.UpdateMessageGating(recipients[i], message.type);
                    }
                    AudioPool.Instance.PlaySound(Audio.GetClip("messageSent"));
                }
                if (callback != null)
                {
                    callback(string.IsNullOrEmpty(result.error) && !cancelled);
                }
            });
    }

    /// <summary>
    /// Sets senderId on the caller's message object to the current user's id before sending, so the
    /// object passed in is changed. A "Life" message also unlocks the life-giving achievement, and
    /// analytics are recorded before the server call.
    /// </summary>
    private static void SendMessagesOnServer(List<string> recipients, Message message)
    {
        if (message.type == "Life")
        {
            AchievementTriggers.UnlockLifeBringer();
                
        }
        message.senderId = SocialNetwork.Service.UserId;
        RecordMessageAnalytics(recipients.Count, message.type);
        MessageController.SendMessage(message, recipients,() => { Debug.Log("Message Sent");});
        
    }

    /// <summary>
    /// Looks up the request text for a message type in MessageTypes.Messages.
    /// </summary>
    private static string GetMessageText(string messageType)
    {
        return MessageTypes.Messages[messageType].MessageTitle;
    }

    /// <summary>
    /// Events are cumulative. One recipient fires only the single-send event; more than one fires
    /// the multiple event, plus one more at 10 or above and another at 100 or above. Example: 150
    /// recipients fire three events.
    /// </summary>
    private static void RecordMessageAnalytics(int count, string type)
    {
        string network = SocialNetwork.Service.NetworkName;
        if (count > 1)
        {
            AnalyticsEventHandler.socialEvent.FireEvent(string.Format("{0} - Sent Multiple {1} Message",network,type));
        }
        else
        {
            AnalyticsEventHandler.socialEvent.FireEvent(string.Format("{0} - Sent {1} Message", network, type));
            return;
        }
        if (count >= 10)
        {
            AnalyticsEventHandler.socialEvent.FireEvent(string.Format("{0} - Sent Multiple (5+) {1} Message", network, type));
        }
        if (count >= 100)
        {
            AnalyticsEventHandler.socialEvent.FireEvent(string.Format("{0} - Sent Multiple (20+) {1} Message", network, type));

        }
    }
    #endregion


    #region Friends

    /// <summary>
    /// Caches friends only on success but always passes the result on, so a failed retrieval leaves
    /// the previous caches in place.
    /// </summary>
    private static void RetrieveFriends(Action<Result> callback)
    {
        SocialNetwork.Service.RetrieveFriends((result, fbFriends) =>
        {
            if (result.Succeeded)
            {
                friendsRetrieved = true;
                CacheFriends(fbFriends);
            }
            if (callback != null)
            {
                callback(result);
            }
        });

    }

    /// <summary>
    /// All four friend collections are first replaced with new empty ones. A null friend array
    /// therefore leaves them empty and skips new-friend detection.
    /// </summary>
    private static void CacheFriends(ISocialUser[] socialFriends)
    {
        friendRegister = new Dictionary<string, ISocialUser>();
        Friends = new List<ISocialPlayer>();
        friendIds = new List<string>();
        friendByName = new Dictionary<string, ISocialUser>();

        if (socialFriends == null)
        {
            return;
        }
        for (int i = 0; i < socialFriends.Length; i++)
        {
            ISocialUser friend = socialFriends[i];
            if (!friendRegister.ContainsKey(friend.Id))
            {
                friendRegister.Add(friend.Id, friend);
            }

            // Friends and friendIds receive every entry, duplicates included, which keeps them the
            // same length and order for score assignment.
            Friends.Add(new SocialPlayer(friend));
            friendIds.Add(friend.Id);
            if (!friendByName.ContainsKey(friend.Name))
            {
                friendByName.Add(friend.Name, friend);
            }


        }
        FindNewFriends();

    }

    /// <summary>
    /// Compares the cached friend ids with the list saved at the last check. Example: saved [a, b]
    /// and current a, b, c give newFriends [c], and the file is rewritten with all three ids.
    /// </summary>
    private static void FindNewFriends()
    {
        List<string> storedFriends;
        if (FileIO.FileExists("friendList.bytes", ""))
        {
            byte[] file = FileIO.ReadFromDisk<byte[]>("friendList.bytes", "");
            storedFriends = FileIO.Deserialize<List<string>>(file, false);
        }
        else
        {
            storedFriends = new List<string>();
        }

        newFriends = new List<string>();

        // Equal counts end the check with newFriends empty and the file left as it is.
        if (storedFriends.Count == friendRegister.Count) { return; }

        foreach (string id in friendRegister.Keys)
        {
            if (!storedFriends.Contains(id))
            {
                newFriends.Add(id);
            }



        }

        FileIO.WriteToDisk(FileIO.Serialize(friendIds, false), "friendList.bytes", "");
    }






    /// <summary>
    /// Returns null and logs a warning when friends are not cached yet or the id is unknown.
    /// </summary>
    public static ISocialUser GetFriend(string friendId)
    {
        if (FriendExists(friendId))
        {
            return friendRegister[friendId];
        }
        Debug.LogWarning("Could not find " + friendId + " in list of friends");
        return null;
    }

    private static bool FriendExists(string friendId)
    {
        return friendRegister != null && friendRegister.ContainsKey(friendId);
    }

    /// <summary>
    /// Makes the same service call as RetrieveFriends but passes the result straight through,
    /// without updating any cache or flag.
    /// </summary>
    public static void RetrieveInvitableFriends(Action<Result, ISocialUser[]> callback)
    {
        SocialNetwork.Service.RetrieveFriends((result, invFriends) =>
        {
            if (callback != null)
            {
                callback(result, invFriends);
            }
        });
    }

    #endregion


    #region Scores




    /// <summary>
    /// Fetches or reuses the scores for the level's map, then returns the friends sorted best first
    /// for that level.
    /// </summary>
    public static void RetrieveLevelScores(LevelData data, Action<List<ISocialPlayer>> callback)
    {

       
        RetrieveMapScores(new List<int>() { data.map }, friends =>
        {
            if (callback != null)
            {
                callback(SortByLevel(friends, data));
            }
        });
    }

    /// <summary>
    /// When no listed map is due for a refresh, the callback gets the cached Friends at once.
    /// Otherwise scores for every listed map are fetched together, including maps that were not
    /// due, and all of them get new timestamps.
    /// </summary>
    public static void RetrieveMapScores(List<int> maps, Action<List<ISocialPlayer>> callback)
    {
        
        if (!RefreshScores(maps))
        {
            if(callback != null)
            {
                callback(Friends);
            }
            return;
        }
        Debug.Log("maps.Count " + maps.Count);
        // Results are indexed first by friend, in friendIds order, then by position in maps.
        GameStateController.RetrieveFriendScores(friendIds, maps, (List<List<List<List<float>>>> scores) =>
        {
            AssignFriendsScores(maps, scores);
            UpdateMapRetrieveTime(maps);
            if (callback != null)
            {
                callback(Friends);
            }
        });
    }

    private static void UpdateMapRetrieveTime(List<int> maps)
    {
        for (int i = 0; i < maps.Count; i++)
        {
            if (LastScoreRetrievedPerMap.ContainsKey(maps[i]))
            {
                // Stores whole seconds, dropping the fractional part.
                LastScoreRetrievedPerMap[maps[i]] = (int)(Time.realtimeSinceStartup);
            }
            else
            {
                LastScoreRetrievedPerMap.Add(maps[i], (int)(Time.realtimeSinceStartup));
            }
        }
    }

    /// <summary>
    /// Returns true as soon as any one map needs refreshing.
    /// </summary>
    private static bool RefreshScores(List<int> maps)
    {
        for(int i = 0; i < maps.Count; i++)
        {
            if (RefreshScores(maps[i])) { return true; }
        }
        return false;
    }

    /// <summary>
    /// A map that was never fetched always needs refreshing. Otherwise its age in seconds must
    /// exceed the configured poll rate. Example: poll rate 60, last fetch at 100 and now 170.5 give
    /// 70.5 &gt; 60, so it refreshes.
    /// </summary>
    private static bool RefreshScores(int map)
    {
        if (!LastScoreRetrievedPerMap.ContainsKey(map))
        {
            return true;
        }
        return Time.realtimeSinceStartup - LastScoreRetrievedPerMap[map] > ConfigController.Config.FriendProgressPollRate;
    }

    /// <summary>
    /// scores[i][j] holds friend i's results for maps[j]. An empty entry is skipped, so that friend
    /// keeps its earlier scores for the map.
    /// </summary>
    private static void AssignFriendsScores(List<int> maps, List<List<List<List<float>>>> scores)
    {
        for (int i = 0; i < scores.Count; i++)
        {
            for (int j = 0; j < scores[i].Count; j++)
            {
                if (scores[i][j].Count == 0) { continue; }
                AssignFriendScore(maps[j], i, scores[i][j]);
            }
        }
    }

    /// <summary>
    /// Scores is indexed by map number, and any missing slots before the map are padded with empty
    /// lists. Example: Count 2 and map 5 add empty lists at 2, 3 and 4, then put the new scores at
    /// 5.
    /// </summary>
    private static void AssignFriendScore(int map, int friend, List<List<float>> scores)
    {
        
        if (Friends[friend].Scores.Count > map)
        {
            Friends[friend].Scores[map] = scores;

        }
        else
        {
            while ( Friends[friend].Scores.Count < map )
            {
                Friends[friend].Scores.Add(new List<List<float>>());
            }
            Friends[friend].Scores.Add(scores);

        }
    }

    private static bool RetrievedScores(List<int> maps)
    {
        for(int i = 0; i < maps.Count; i++)
        {
            if (!RetrievedScores(maps[i])) { return false; }
        }
        return true;
    }

    /// <summary>
    /// True when a successful retrieval found no friends, or when the first friend already has
    /// non-empty scores for the map; only the first friend is checked.
    /// </summary>
    private static bool RetrievedScores(int map)
    {
        bool retrieved = (friendsRetrieved && Friends.Count == 0) || (Friends.Count > 0 && Friends[0].Scores.Count > map && Friends[0].Scores[map].Count > 0) ;
        Debug.Log("Retreived: " + retrieved);
        return retrieved;
    }

    /// <summary>
    /// Builds a short leaderboard around the player from friends sorted best first, where position
    /// counts the friends scoring strictly above the player. With a zero player score, only up to
    /// six friends above the player are shown. Otherwise it shows up to three top friends, then the
    /// friend just above the player when position exceeds 3, then the player, then the following
    /// friends up to index max(position+1, 5), stopping at the first zero score. Example: 10
    /// friends and position 5 give ranks 1–3, friend index 4 at rank 5, the player at 6 and friend
    /// index 5 at 7.
    /// </summary>
    public static List<MiniScoreData> FormatHighscores(LevelData puzzle, List<ISocialPlayer> unsortedFriends = null)
    {
        if(unsortedFriends == null)
        {
            unsortedFriends = Friends;
        }

        List<ISocialPlayer> sortedFriends = SortByLevel(unsortedFriends, puzzle);
        Func<ISocialPlayer, ISocialPlayer, LevelData, int> FriendCompareLevel;
        Func<ISocialPlayer, float> GetScore;


        // A negative level means the rows rank a whole quest, so players are compared by their
        // average over the map and quest instead of one level score.
        if (puzzle.level< 0)
        {
            FriendCompareLevel = FriendCompareQuestTo;
            GetScore = player => player.GetLevelAverage(puzzle.map, puzzle.quest);
            
        }
        else
        {
            FriendCompareLevel = FriendCompareLevelTo;
            GetScore = player => player.GetLevelScore(puzzle);
        }
        

        ISocialPlayer player = Player;
        List<MiniScoreData> result = new List<MiniScoreData>();
        int position = 0;
        for (; position < sortedFriends.Count; position++)
        {
            // The comparison is descending, so a result of zero or less means the player scores at
            // least as high as this friend.
            if (FriendCompareLevel(player, sortedFriends[position], puzzle) <= 0)
            {
                break;
            }
        }

        int max = GetScore(player) == 0 ? 6 : 3;

        for (int i = 0; i < Mathf.Min(new [] { max, position, sortedFriends.Count}); i++)
        {
            result.Add(FriendAsMiniScore(sortedFriends[i], i + 1, GetScore(sortedFriends[i])));
        }

        if (GetScore(player) == 0) {  return result; }

        // lastPos is the friend directly above the player; when position is 3 or less, the top
        // rows already include that friend.
        int lastPos = position - 1;
        if(position > 3) //To set the bounds for the range of the user
        {
            result.Add(FriendAsMiniScore(sortedFriends[lastPos], lastPos + 1, GetScore(sortedFriends[lastPos])));
        }
        result.Add(FriendAsMiniScore(player, position + 1, GetScore(player)));

        
        // Positions skip one to leave room for the player's row.
        for (int i = position; i < Mathf.Min(Mathf.Max(position + 1, 5), sortedFriends.Count); i++)
        {
            if (GetScore(sortedFriends[i]) == 0) { break; }
            result.Add(FriendAsMiniScore(sortedFriends[i], i + 2, GetScore(sortedFriends[i])));
        }

        return result;
    }

    /// <summary>
    /// Shows only the first word of the display name and sets the row's message type to "Life".
    /// </summary>
    private static MiniScoreData FriendAsMiniScore(ISocialPlayer friend, int position, float score)
    {
        return new MiniScoreData()
        {
            name = friend.User.Name.Split(' ')[0],
            score = score,
            position = position,
            person = friend.User,
            messageType = "Life"
        };
    }

    /// <summary>
    /// Orders players best first by level score, or by quest average when the level is negative.
    /// </summary>
    private static List<ISocialPlayer> SortByLevel(List<ISocialPlayer> players, LevelData data)
    {
        List<ISocialPlayer> result = players.Clone();
        result.Sort((f1, f2) => data.level < 0 ? FriendCompareQuestTo(f1,f2,data) : FriendCompareLevelTo(f1, f2, data));
        return result;
    }

    private static int FriendCompareLevelTo(ISocialPlayer f1, ISocialPlayer f2, LevelData data)
    {
        // Negating CompareTo gives descending order.
        return f1.GetLevelScore(data).CompareTo(f2.GetLevelScore(data)) * -1;
    }
    private static int FriendCompareQuestTo(ISocialPlayer f1, ISocialPlayer f2, LevelData data)
    {
        return f1.GetLevelAverage(data.map, data.quest).CompareTo(f2.GetLevelAverage(data.map, data.quest)) * -1;
    }



    #endregion


    #region Referrals
    /// <summary>
    /// A cancelled request reports false and stores nothing. A successful one stores the id as a
    /// referral when storeReferal is set. A failed Result logs the error and reports false.
    /// </summary>
    public static void InviteFriend(string id, bool storeReferal = true, Action<bool> callback = null)
    {
        SocialNetwork.Service.SendRequest(string.Format("Oi get this game"), id, string.Format("Send an invite"),
            (result, cancelled) =>
            {
                if (result.Succeeded)
                {
                    if (cancelled)
                    {
                        Debug.Log("Cancelled before sending message");
                    }
                    else if (storeReferal)
                    {
                        SaveInvite(new string[] { id });
                    }
                    if (callback != null)
                    {
                        callback(!cancelled);
                    }
                }
                else
                {
                    Debug.Log("Error sending request. Error: " + result.error);
                    if (callback != null)
                    {
                        callback(false);
                    }
                }
            });
    }

    /// <summary>
    /// Works like the single invite, but success is judged by an empty error string rather than
    /// Succeeded, and all ids are stored together.
    /// </summary>
    public static void InviteFriend(string[] ids, bool storeReferal = true, Action<bool> callback = null)
    {
        SocialNetwork.Service.SendGroupRequest(string.Format("Oi get this game"), ids, string.Format("Send an invite"),
            (result, cancelled) =>
            {
                if (string.IsNullOrEmpty(result.error))
                {
                    if (cancelled)
                    {
                        Debug.Log("Cancelled before sending message");
                    }
                    else if (storeReferal)
                    {
                        SaveInvite(ids);
                    }
                    if (callback != null)
                    {
                        callback(!cancelled);
                    }
                }
                else
                {
                    Debug.Log("Error sending request. Error: " + result.error);
                    if (callback != null)
                    {
                        callback(false);
                    }
                }
            });
    }

    /// <summary>
    /// Adds each id as a referral, then records one set of analytics for the whole batch.
    /// </summary>
    private static void SaveInvite(string[] ids)
    {
        for (int i = 0; i < ids.Length; i++)
        {
            SocialController.AddNewReferral(ids[i], null);
        }
        RecordInviteAnalytics(ids.Length);
    }

    /// <summary>
    /// Tiers are cumulative. Example: 60 invites fire the multiple event plus 5+, 10+, 15+, 30+ and
    /// 50+, six events in all, while a single invite fires only "Invited Friend".
    /// </summary>
    private static void RecordInviteAnalytics(int length)
    {

        string network = SocialNetwork.Service.NetworkName;
        if(length > 1)
        {
            AnalyticsEventHandler.socialEvent.FireEvent(string.Format("{0} - Invited Multiple Friends", network));
        }
        else
        {
            AnalyticsEventHandler.socialEvent.FireEvent(string.Format("{0} - Invited Friend", network));
            return;
        }
        if(length >= 5){ AnalyticsEventHandler.socialEvent.FireEvent(string.Format("{0} - Invited Friend (5+)", network)); }
        if (length >= 10) { AnalyticsEventHandler.socialEvent.FireEvent(string.Format("{0} - Invited Friend (10+)", network)); }
        if (length >= 15) { AnalyticsEventHandler.socialEvent.FireEvent(string.Format("{0} - Invited Friend (15+)", network)); }
        if (length >= 30) { AnalyticsEventHandler.socialEvent.FireEvent(string.Format("{0} - Invited Friend (30+)", network)); }
        if (length >= 50) { AnalyticsEventHandler.socialEvent.FireEvent(string.Format("{0} - Invited Friend (50+)", network)); }
        if (length >= 100) { AnalyticsEventHandler.socialEvent.FireEvent(string.Format("{0} - Invited Friend (100+)", network)); }
        if (length >= 200) { AnalyticsEventHandler.socialEvent.FireEvent(string.Format("{0} - Invited Friend (200+)", network)); }
        if (length >= 500) { AnalyticsEventHandler.socialEvent.FireEvent(string.Format("{0} - Invited Friend (500+)", network)); }
        if (length >= 1000) { AnalyticsEventHandler.socialEvent.FireEvent(string.Format("{0} - Invited Friend (1000+)", network)); }
    }

    /// <summary>
    /// Needs newFriends to be set, which happens when FindNewFriends runs during friend caching.
    /// Each sent referral whose id is among the new friends fires a joined event and has its status
    /// changed.
    /// </summary>
    public static void UpdateReferrals()
    {
        List<string> pendingReferrals = SocialController.Social.ReferralsSent;
        for (int i = 0; i < pendingReferrals.Count; i++)
        {
            for (int j = 0; j < newFriends.Count; j++)
            {
                if (pendingReferrals[i] == newFriends[j])
                {
                    AnalyticsEventHandler.socialEvent.FireEvent(string.Format("{0} - Invited Friend Joined", SocialNetwork.Service.NetworkName));
                    SocialController.ChangeReferralStatus(pendingReferrals[i], null);
                }
            }
        }
    }

    /// <summary>
    /// Referral statuses are updated only once per session, once friends have been cached.
    /// Accepted referrals are looked up by display name in friendByName, not by id.
    /// </summary>
    public static List<ISocialUser> RetreiveReferrals()
    {
        if (!referralsUpdated && newFriends != null)
        {
            UpdateReferrals();
            referralsUpdated = true;
        }

        List<ISocialUser> approvedReferrals = new List<ISocialUser>();
        List<string> accepted = SocialController.Social.ReferralsAccepted;
        for (int i = 0; i < accepted.Count; i++)
        {
            // Before friends are cached, friendByName is null and no referral is returned.
            if (friendByName != null && friendByName.ContainsKey(accepted[i]))
            {
                approvedReferrals.Add(friendByName[accepted[i]]);
            }
        }
        return approvedReferrals;
    }




    #endregion
    /// <summary>
    /// Clears the per-map fetch times so the next score request fetches again; cached friends and
    /// messages stay as they are.
    /// </summary>
    public static void Logout()
    {
        SocialNetwork.Service.Logout();
        LastScoreRetrievedPerMap = new Dictionary<int, int>();
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Consists of a player and the friends they overtook.
/// </summary>
public struct BeatFriendData
{
    /// <summary>
    /// The player.
    /// </summary>
    public SocialModule.ISocialPlayer player;

    /// <summary>
    /// The friends the player overtook.
    /// </summary>
    public List<SocialModule.ISocialPlayer> overtakenFriends;

    /// <summary>
    /// The levelData.
    /// </summary>
    public LevelData levelData;
}

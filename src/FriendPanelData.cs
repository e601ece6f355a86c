using UnityEngine;

/// <summary>
/// The state of one friend in a friend list: who it is, whether it is selected or can be picked,
/// and its profile picture. id is the friend's index in the list it was made from.
/// </summary>
public class FriendPanelData
{
    public string socialNetworkId;
    public string name;
    public bool selected;
    public bool enabled = true;
    public int id;
    public Sprite profile;

    /// <summary>
    /// Below 0 the picture was never asked for, 0 while it loads, above 0 once profile holds it.
    /// </summary>
    public int profileRetrievalStatus;

    public FriendPanelData(string socialNetworkId, string name, bool selected, int id)
    {
        this.socialNetworkId = socialNetworkId;
        this.name = name;
        this.selected = selected;
        this.id = id;
        profileRetrievalStatus = -1;
    }
}

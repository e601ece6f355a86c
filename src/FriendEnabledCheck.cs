/// <summary>
/// Tells a friend list whether the friend with this social network id can be picked.
/// </summary>
public delegate bool FriendEnabledCheck(string id);

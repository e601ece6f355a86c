/*
 * Feeds a list of social friends into an ElementTiler of InvitableFriend panels, with a live name
 * filter and select-all controls. SetUp builds FriendPanelData in source order plus a name-sorted
 * copy, and the tiler calls UpdatePanel(panel, content) to bind a panel to data[content]. Update
 * polls the input field, and OnFilterChanged swaps data for a filtered array, resizes the tiler
 * and rebinds active panels. Profile pictures download on first bind and are written into the
 * FriendPanelData objects, which every array shares.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using SocialModule;

public class FriendContentTilerDemo : MonoBehaviour
{
	public ElementTiler tiler;
	public ISocialUser[] friends;
	private FriendPanelData[] data, facebookOrderedFriends, friendsAsc;
	private InvitableFriend[] panels;
	public Sprite defaultProfile;
	public InputField nameFilter;

	private bool defaultSelectionState = true;

	private string currentFilter = string.Empty;

	public void SetUp(ISocialUser[] invFriends)
	{
		friends = invFriends;
		panels = GetPanelBehaviours(tiler.SetUp(friends.Length, UpdatePanel)); 
		facebookOrderedFriends = FormatFriendData(friends);
		data = facebookOrderedFriends;
		friendsAsc = SortAsc(facebookOrderedFriends);
		// Must follow the assignment of data, because UpdatePanel reads from it.
		UpdateVisiblePanels();
		// Storing the field's current text keeps the next Update from treating it as a change.
		currentFilter = nameFilter.text;
	}

	void Update()
	{
		if (currentFilter != nameFilter.text)
		{
			OnFilterChanged(nameFilter.text);
		}
	}

	public void OnFilterChanged(string text)
	{
		// Returns before currentFilter is updated, so Update calls this again on each frame while
		// that text remains.
		if (text == "Enter a name to search") { return; }

		// Clearing the field restores source order. Narrowing, for example "an" to "ann", filters
		// the current subset. Anything else, such as "ann" to "an", refilters the full name-sorted
		// list. Text that is empty when currentFilter is also empty takes the last branch, and an
		// empty pattern matches every name.
		if (currentFilter.Length > 0 && text.Length == 0)
		{
			data = facebookOrderedFriends;
		}
		else if (currentFilter.Length > 0 && Contains(text, currentFilter))
		{
			data = ApplyStringFilter(text, data);
		}
		else
		{
			data = ApplyStringFilter(text, friendsAsc);
		}

		tiler.UpdatePanels(data.Length);
		UpdateVisiblePanels();

		currentFilter = text;
	}

	private void UpdateVisiblePanels()
	{
		// Panel i is bound to data[i]; inactive panels are skipped.
		for(int i = 0; i < panels.Length; i ++)
		{
			if(panels[i].gameObject.activeSelf)
			{
				UpdatePanel(i, i);
			}
		}
	}
	
	private FriendPanelData[] SortAsc(FriendPanelData[] friends)
	{
		FriendPanelData[] clone = (FriendPanelData[])friends.Clone();
		Array.Sort(clone, CompareFriendsNames);
		return clone;
	}
	
	private int CompareFriendsNames(FriendPanelData f1, FriendPanelData f2)
	{
		return f1.name.CompareTo(f2.name);
	}

	private FriendPanelData[] FormatFriendData(ISocialUser[] friends)
	{
		FriendPanelData[] data = new FriendPanelData[friends.Length];

		for (int i = 0; i < friends.Length; i++)
		{
			data[i] = new FriendPanelData(friends[i].Id, friends[i].Name, defaultSelectionState, i);
		}

		return data;
	}

	private InvitableFriend[] GetPanelBehaviours(GameObject[] panels)
	{
		InvitableFriend[] behaviours = new InvitableFriend[panels.Length];
		for (int i = 0; i < panels.Length; i++)
		{
			behaviours[i] = panels[i].GetComponent<InvitableFriend>();
		}
		return behaviours;
	}

	public void UpdatePanel(int panel, int content)
	{
		panels[panel].SetUp(data[content]);

		// A positive status means a sprite is stored, and a negative one starts a download.
		if(data[content].profileRetrievalStatus > 0)
		{
			panels[panel].profile.sprite = data[content].profile;
		}
		else if (data[content].profileRetrievalStatus < 0)
		{
			// Zero marks the download as in flight, so later binds show the default sprite without
			// requesting it again.
			data[content].profileRetrievalStatus = 0;
			panels[panel].profile.sprite = defaultProfile;
			// id serves as an index into both friends and facebookOrderedFriends, and is captured
			// before the callback runs.
			int friendId = data[content].id;
			AsyncWebDownloader.Instance.DownloadImage(friends[data[content].id].Link, 
				delegate (Texture2D pic)
				{
					SaveProfilePic(friendId, pic);
				});
		}
	}

	private void SaveProfilePic(int friend, Texture2D picture)
	{
		Sprite pic = SpriteTools.SpriteFromTexture(picture);
		// FriendPanelData is a reference type, because the foreach in ToggleAllFriends assigns its
		// field. This write is therefore seen through friendsAsc and any filtered array too.
		facebookOrderedFriends[friend].profile = pic;
		facebookOrderedFriends[friend].profileRetrievalStatus = 1;
		UpdateVisiblePanels();
	}
	
    public void ToggleFriendsOn()
    {
        ToggleAllFriends(true);
    }
    
    public void ToggleFriendsOff()
    {
        ToggleAllFriends(false);
    }
    
    private void ToggleAllFriends(bool state)
    {
        // Only entries in the current, possibly filtered, data change; hidden friends keep their
        // state.
        foreach(FriendPanelData friend in data)
        {
            friend.selected = state;
        }
        foreach(InvitableFriend panel in panels)
        {
            panel.UpdateSelectionStatus();
        }
    }

	public FriendPanelData[] ApplyStringFilter(string input, FriendPanelData[] source)
	{
		List<FriendPanelData> filteredFriends = new List<FriendPanelData>();
		
		for (int i = 0; i < source.Length; i++)
		{
			if (Contains(source[i].name, input))
			{
				filteredFriends.Add(source[i]);
			}
		}
		
		Debug.Log("Filtered Friends: " + filteredFriends.Count);
		
		return filteredFriends.ToArray();
	}
	
	bool Contains(string baseText, string target)
	{
		// Escaping makes characters such as "." or "(" match literally, giving a case-insensitive
		// substring test.
		return Regex.Match(baseText, Regex.Escape(target), RegexOptions.IgnoreCase).Success;
	}
	
	
}

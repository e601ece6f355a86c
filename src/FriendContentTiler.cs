using System.Collections.Generic;
using System.Text.RegularExpressions;
using SocialModule;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A selectable, filterable list of friends on an ElementTiler of InvitableFriend rows. Every
/// friend starts selected; a friend the enabled check refuses can be neither picked nor sent to.
/// Pictures load as rows show them, from the friend's link or from the social network.
/// </summary>
public class FriendContentTiler : MonoBehaviour
{
    [SerializeField]
    private ElementTiler _tiler;

    [SerializeField]
    private Sprite _defaultProfile;

    [SerializeField]
    private InputField _nameFilter;

    private ISocialUser[] _friends = new ISocialUser[0];
    private FriendPanelData[] _allData = new FriendPanelData[0];
    private FriendPanelData[] _data = new FriendPanelData[0];
    private InvitableFriend[] _panels = new InvitableFriend[0];
    private bool _downloadImages;
    private bool _pictureFromLink;
    private FriendEnabledCheck _check;
    private string _filter = string.Empty;

    /// <summary>
    /// Fills the list. pictureFromLink loads pictures from each friend's Link (invitable friends,
    /// whose ids the network cannot look up); otherwise they come from the social network.
    /// </summary>
    public void SetUp(ISocialUser[] friends, bool downloadImages, bool pictureFromLink, FriendEnabledCheck check = null)
    {
        _friends = friends ?? new ISocialUser[0];
        _downloadImages = downloadImages;
        _pictureFromLink = pictureFromLink;
        _check = check;

        _allData = new FriendPanelData[_friends.Length];
        for (int i = 0; i < _friends.Length; i++)
        {
            _allData[i] = new FriendPanelData(_friends[i].Id, _friends[i].Name, true, i);
        }
        ApplyEnabledStates();

        _filter = _nameFilter != null ? _nameFilter.text : string.Empty;
        _data = ApplyFilter(_filter);

        // Rows are filled once they are all known, below.
        _panels = new InvitableFriend[0];
        GameObject[] rows = _tiler.SetUp(_allData.Length, UpdatePanel);
        _panels = new InvitableFriend[rows.Length];
        for (int i = 0; i < rows.Length; i++)
        {
            InvitableFriend row = rows[i].GetComponent<InvitableFriend>();
            _panels[i] = row;
            row.toggle.onValueChanged.AddListener(isOn => row.Selected = isOn);
        }

        _tiler.UpdatePanels(_data.Length);
    }

    /// <summary>
    /// The social network ids of the selected friends, in list order.
    /// </summary>
    public List<string> RetrieveSelected()
    {
        List<string> selected = new List<string>();
        for (int i = 0; i < _allData.Length; i++)
        {
            if (_allData[i].selected && _allData[i].enabled)
            {
                selected.Add(_allData[i].socialNetworkId);
            }
        }
        return selected;
    }

    /// <summary>
    /// The names of the selected friends, in the same order as RetrieveSelected.
    /// </summary>
    public List<string> RetrieveSelectedNames()
    {
        List<string> selected = new List<string>();
        for (int i = 0; i < _allData.Length; i++)
        {
            if (_allData[i].selected && _allData[i].enabled)
            {
                selected.Add(_allData[i].name);
            }
        }
        return selected;
    }

    /// <summary>
    /// Asks the enabled check again for every friend, for example after messages were sent, and
    /// redraws the rows.
    /// </summary>
    public void UpdateDataStates()
    {
        ApplyEnabledStates();
        _tiler.UpdatePanels(_data.Length);
    }

    public void ToggleFriendsOn()
    {
        ToggleAllFriends(true);
    }

    public void ToggleFriendsOff()
    {
        ToggleAllFriends(false);
    }

    private void Update()
    {
        if (_nameFilter == null || _nameFilter.text == _filter)
        {
            return;
        }

        _filter = _nameFilter.text;
        _data = ApplyFilter(_filter);
        _tiler.UpdatePanels(_data.Length);
    }

    private void ToggleAllFriends(bool state)
    {
        for (int i = 0; i < _allData.Length; i++)
        {
            _allData[i].selected = state && _allData[i].enabled;
        }
        for (int i = 0; i < _panels.Length; i++)
        {
            _panels[i].UpdateSelectionStatus();
        }
    }

    /// <summary>
    /// A friend the check refuses is also deselected.
    /// </summary>
    private void ApplyEnabledStates()
    {
        for (int i = 0; i < _allData.Length; i++)
        {
            _allData[i].enabled = _check == null || _check(_allData[i].socialNetworkId);
            if (!_allData[i].enabled)
            {
                _allData[i].selected = false;
            }
        }
    }

    private FriendPanelData[] ApplyFilter(string filter)
    {
        if (string.IsNullOrEmpty(filter))
        {
            return _allData;
        }

        List<FriendPanelData> filtered = new List<FriendPanelData>();
        for (int i = 0; i < _allData.Length; i++)
        {
            if (Regex.IsMatch(_allData[i].name, Regex.Escape(filter), RegexOptions.IgnoreCase))
            {
                filtered.Add(_allData[i]);
            }
        }
        return filtered.ToArray();
    }

    private void UpdatePanel(int panel, int content)
    {
        InvitableFriend row = _panels.Length > panel ? _panels[panel] : null;
        if (row == null || content >= _data.Length)
        {
            return;
        }

        FriendPanelData data = _data[content];
        row.SetUp(data);
        row.UpdateSelectionStatus();
        row.toggle.interactable = data.enabled;

        if (data.profileRetrievalStatus > 0)
        {
            row.profile.sprite = data.profile;
            return;
        }

        row.profile.sprite = _defaultProfile;
        if (_downloadImages && data.profileRetrievalStatus < 0)
        {
            data.profileRetrievalStatus = 0;
            RetrievePicture(data);
        }
    }

    private void RetrievePicture(FriendPanelData data)
    {
        if (_pictureFromLink)
        {
            AsyncWebDownloader.Instance.DownloadImage(_friends[data.id].Link, picture => SavePicture(data, picture));
            return;
        }

        SocialNetwork.Service.RetrieveProfilePicture(data.socialNetworkId, (result, picture) =>
        {
            SavePicture(data, result.Succeeded ? picture : null);
        });
    }

    /// <summary>
    /// A failed download leaves the default picture and is not asked for again.
    /// </summary>
    private void SavePicture(FriendPanelData data, Texture2D picture)
    {
        if (picture == null)
        {
            return;
        }

        data.profile = SpriteTools.SpriteFromTexture(picture);
        data.profileRetrievalStatus = 1;

        // The list may have closed while the picture loaded.
        if (this == null)
        {
            return;
        }

        _tiler.UpdatePanels(_data.Length);
    }
}

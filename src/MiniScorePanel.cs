/*
 * Switches a panel between a list of score entries and a connect prompt according to login state.
 * When logged in, Init with data hides the connect button, shows the main container and spawns one
 * MiniScoreControl per entry from the "MiniScore" resource, returning them. When logged out, or
 * via the Init that takes a callback, the list is cleared and the connect prompt is shown. Connect
 * opens a Facebook connect popup that receives OnFacebookConnect.
 */
using UnityEngine;

using System.Collections.Generic;

using SocialModule;

using UserInterface;
using UserInterface.System;

public class MiniScorePanel : MonoBehaviour
{
    [SerializeField] RectTransform _container;
    [SerializeField] GameObject _connectButton;
    [SerializeField] GameObject _mainContainer;
    bool _crownLeader;

    public System.Action OnFacebookConnect { get; set; }

    /// <summary>
    /// Returns the spawned controls only when logged in, and otherwise null.
    /// </summary>
    public List<MiniScoreControl> Init(List<MiniScoreData> highscores = null, bool crownLeader = false)
    {
        if(SocialNetwork.Service.IsLoggedIn)
        {
            if(_connectButton != null)
            {
                _connectButton.SetActive(false);
            }

            if(_mainContainer != null)
            {
                _mainContainer.SetActive(true);
            }

            // This is stored before Spawn because SpawnScore passes it to every entry, and only
            // the entry at position 1 then shows a crown.
            _crownLeader = crownLeader;
            return Spawn(highscores);
        }
        else
        {
            SpawnConnect();
        }

        return null;
    }

    public void Init(System.Action onSignedIn)
    {
        OnFacebookConnect = onSignedIn;
        SpawnConnect();
    }

    public List<MiniScoreControl> Spawn(List<MiniScoreData> data)
    {
        // Destroy takes effect at the end of the frame, so the old children still sit in the
        // container alongside the new ones until then.
        Clear();

        var count = data.Count;

        List<MiniScoreControl> scores = new List<MiniScoreControl>();

        var prefab = Resources.Load<MiniScoreControl>("MiniScore");
        for(int i = 0; i < count; ++i)
        {
            MiniScoreData newData = data[i];
            scores.Add( SpawnScore( newData, prefab ) );
        }

        return scores;
    }

    public void Clear()
    {
        for(int i = _container.childCount - 1; i >= 0; --i)
        {
            var child = _container.GetChild(i).gameObject;
            Destroy(child);
        }
    }

    private MiniScoreControl SpawnScore(MiniScoreData data, MiniScoreControl prefab)
    {
        var newScore = Instantiate(prefab);
        if(newScore == null)
        {
            Debug.LogError("Could not spawn score prefab!");
            return newScore;
        }

        var trans = newScore.transform;
        // With worldPositionStays false, the prefab keeps its local layout values instead of its
        // world position, so it lays out inside the container.
        trans.SetParent(_container, false);

        newScore.SetData( data, _crownLeader );

        return newScore;
    }

    void SpawnConnect()
    {
        Clear();
        if(_connectButton != null)
        {
            _connectButton.SetActive(true);
        }
        if(_mainContainer != null)
        {
            _mainContainer.SetActive(false);
        }
    }

    public void Connect()
    {
        PopupMachine.Spawn(new FacebookConnectPopup(OnFacebookConnect), true);
    }
}

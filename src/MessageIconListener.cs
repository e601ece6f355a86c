using ParseModule;
using SocialModule;
using UnityEngine;
using UnityEngine.UI;
using UserInterface.System;

/// <summary>
/// The inbox button: shows how many messages wait, checks the server for new ones every so
/// often while the player is signed in to the social network, and opens the messages popup.
/// </summary>
public class MessageIconListener : MonoBehaviour
{
    /// <summary>
    /// Seconds between message checks.
    /// </summary>
    private const int _CHECK_INTERVAL = 120;

    [SerializeField]
    private GameObject _indicator;

    [SerializeField]
    private Text _count;

    public static MessageIconListener Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        UpdateIndicator(SocialConduit.MessageCount);
    }

    private void Update()
    {
        if ((int)Time.realtimeSinceStartup - SocialConduit.LastMessageCheck < _CHECK_INTERVAL)
        {
            return;
        }
        if (!SocialNetwork.Service.IsLoggedIn || !UserController.IsUserSignedUp())
        {
            return;
        }
        SocialConduit.RetrieveMessages(UpdateIndicator);
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Shows the count, and hides the indicator when no message waits.
    /// </summary>
    public void UpdateIndicator(int messageCount)
    {
        if (_indicator != null)
        {
            _indicator.SetActive(messageCount > 0);
        }
        if (_count != null)
        {
            _count.text = messageCount.ToString();
        }
    }

    public void OpenMessages()
    {
        PopupMachine.Spawn(new MessagesPopup());
    }
}

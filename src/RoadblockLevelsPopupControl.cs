/*
 * Drives the roadblock levels popup, which shows one icon per roadblock slot and either a play
 * button or a countdown with a notification toggle. BeginPopup reads the gate start time and the
 * roadblock progress from the saved game state, then draws the icons, timer and text; Update
 * refreshes the timer and text every frame. When the countdown is showing, the toggle schedules or
 * cancels a local notification. Its on/off state is saved in PlayerPrefs as a status code plus a
 * binary-encoded time, so later openings restore it. Buttons start the level, return to the
 * roadblock popup, or offer a gold purchase to skip.
 */
using System;
using Purchasing;
using UnityEngine;
using UnityEngine.UI;
using UserInterface.Store;
using I2.Loc;

public class RoadblockLevelsPopupControl : AnimatedPopupControl
{
	public const bool NO_TIMEGATE = true;
	
	private const string _PREF_NOTIFICATION_STORAGE = "PPNotifiTimeStore";
    private const string _PREF_NOTIFICATION_STATUS = "PPNotifiTimeStatus";
	
	[SerializeField, Header("Icon Objects")]
	private Image[] _icons;
	
	[Header("Icon Sprites"), SerializeField]
	private Sprite _availableIcon;
	[SerializeField]
	private Sprite _lockedIcon;
    [SerializeField]
    private Sprite _completedIcon;

	[SerializeField, Header("Timer")]
	private Text _timerText;

	[SerializeField, Header("Notifications")]
	private Toggle _notificationToggle;
    [SerializeField]
    private RoadblockToggleKnob _notificationKnob;

    [SerializeField, Header("Play Interation")]
	private GameObject _playButton;

	[Header("Text Display"), SerializeField]
	private GameObject[] _availableTextObjects;
	[SerializeField]
	private GameObject[] _timerTextObjects;

	/// <summary>
	/// Length of the gate: the puzzle waits twelve hours from the stored gate start time.
	/// </summary>
	private readonly TimeSpan _defaultTimegate = new TimeSpan(12, 0, 0);

	private DateTime _startTime;
	/// <summary>
	/// Number of friend IDs already collected, used both as the count of completed slots and as the
	/// index of the slot that can be played next.
	/// </summary>
	private int _roadblockProgress;

	/// <summary>
	/// Availability state last applied to the text objects, so UpdateTextDisplay only changes
	/// objects when availability flips.
	/// </summary>
	private bool _currentTextDisplayed;

	/// <summary>
	/// Set by SetToggleWithoutCallback so SetNotification ignores the change event raised by
	/// assigning the toggle's value in code.
	/// </summary>
	private bool _noToggleTrigger;

    private DateTime _notificationDate;
    /// <summary>
    /// Saved notification status: 0 means none or cleared, 1 means scheduled with a stored time,
    /// and 2 means the player turned it off.
    /// </summary>
    private int _notificationStatus;

	private LevelData _data;

    public override void BeginPopup()
    {
        base.BeginPopup();

        _startTime = ParseModule.GameStateController.GameState.GateTimer;
        _roadblockProgress = ParseModule.GameStateController.GameState.RbFriendIDs.Count;

        UpdateIcons();
        UpdateTimer();
        // Starting with the opposite of the current availability forces the first
        // UpdateTextDisplay past its early return, so every text object, the button and the icons
        // get set once on open.
        _currentTextDisplayed = !PuzzleAvailable();
        UpdateTextDisplay();
    }

	private bool PuzzleAvailable()
	{
        return true;
	}

	private bool TimeGatingElapsed()
	{
		TimeSpan elapsed = DateTime.UtcNow - _startTime;
		return (elapsed >= _defaultTimegate);
    }

    private void UpdateIcons()
    {
        // With progress 2 and five icons, icons 0 and 1 get the completed sprite, icon 2 gets the
        // available sprite when the puzzle is available, and icons 3 and 4 are locked.
        for (int i = 0; i < _icons.Length; ++i)
        {
            if (i < _roadblockProgress)
            {
                _icons[i].sprite = _completedIcon;
            }
            else if (PuzzleAvailable() && i == _roadblockProgress)
            {
                _icons[i].sprite = _availableIcon;
            }
            else
            {
                _icons[i].sprite = _lockedIcon;
            }
        }
    }

	private void UpdateTimer()
	{
        if (PuzzleAvailable())
        {
            return;
        }

		// If the gate started 10 h 30 min ago, this gives 1:30:00, which is shown as "01:30:00".
		TimeSpan timeRemaining = _defaultTimegate - (DateTime.UtcNow - _startTime);

		string timerText = String.Format("{0:00}:{1:00}:{2:00}",
            timeRemaining.Hours, timeRemaining.Minutes, timeRemaining.Seconds);

        _timerText.text = timerText;
	}

	private void UpdateTextDisplay()
	{
		bool isAvailable = PuzzleAvailable();
		// Update calls this every frame, so returning when nothing changed keeps the objects from
		// being toggled each frame.
		if (isAvailable == _currentTextDisplayed)
        {
            return;
        }

        UpdateIcons();

        // Enable a set of text objects based on availability.
		for (int i = 0; i < _availableTextObjects.Length; ++i)
		{
			GameObject textObject = _availableTextObjects[i];
			textObject.SetActive(isAvailable);
		}

		// Enable a set of text for the timer display.
		for (int i = 0; i < _timerTextObjects.Length; ++i)
		{
			GameObject textObject = _timerTextObjects[i];
			textObject.SetActive(!isAvailable);
		}

		if (!isAvailable)
		{
			// Only sets up the toggle when the countdown text appears, which is when the
			// notification option is visible.
			InitToggle();
		}

		// Enable the play button once the timer goes off.
		_playButton.SetActive(isAvailable);

        _currentTextDisplayed = isAvailable;
	}

	private void Update()
	{
		UpdateTimer();
        UpdateTextDisplay();
	}

	public void PlayPuzzle()
	{
		Close();
        StartLevel();
	}

    private void StartLevel()
    {
        RemoveNotification();
        // Clearing the notification first stops a pending reminder for a puzzle the player is
        // already starting.
        UserInterface.System.StateMachine.LoadNewState(new GameState(new LevelData(_data.map, -1, _roadblockProgress)));
    }

	public void Back()
    {
        if (IsAnimating)
        {
            return;
        }

        Close();
        // Reopens the roadblock popup with the same level data, so Back needs SetData to have been
        // called.
        UserInterface.System.PopupMachine.Spawn(new UserInterface.RoadblockPopup(_data), false);
    }

	#region Toggle

	private void InitToggle()
	{
        LoadNotificationInfo();

        // Status zero -> unlocked, fresh device.
        if (_notificationStatus <= 0)
        {
            // Assigning isOn directly lets the toggle's change event run, which can schedule a new
            // notification for the time remaining.
            _notificationToggle.isOn = true;
        }
        // Locked out -> Turn toggle off, stays off.
        else if (_notificationStatus >= 2)
        {
            SetToggleWithoutCallback(false);
        }
        else
        {
            // If there is an active notification, keep toggle on.
            if (_notificationDate > DateTime.UtcNow)
            {
                _notificationToggle.isOn = true;
            }
            else
            {
                SetToggleWithoutCallback(true);
            }
        }
    }

    /// <summary>
    /// Lets code set the toggle without scheduling or cancelling anything, because SetNotification
    /// returns early while the flag is set.
    /// </summary>
    public void SetToggleWithoutCallback(bool newValue)
    {
        _noToggleTrigger = true;
        _notificationToggle.isOn = newValue;
        _noToggleTrigger = false;
    }

	public void SetNotification(bool toggled)
	{
        if (_noToggleTrigger)
        {
            return;
        }

        if (toggled)
        {
            // For example, with two hours left this schedules the notification 7200 seconds ahead
            // and saves now plus two hours with status 1.
            TimeSpan timeRemaining = _defaultTimegate - (DateTime.UtcNow - _startTime);
            int notificationTime = (int)timeRemaining.TotalSeconds;
            NotificationManager.SetGoblinNotification(notificationTime);

            SetNotificationInfo(DateTime.UtcNow + timeRemaining);
        }
        else
        {
            NotificationManager.CancelGoblinNotification();
            // Status 2 makes later openings keep the toggle off without rescheduling.
            SetNotificationInfo(DateTime.MinValue, 2);
        }
	}

	public void RemoveNotification()
	{
        NotificationManager.CancelLocalNotifcations();
		// Status 0 makes the next InitToggle treat the toggle as fresh and turn it on again.
		SetNotificationInfo(DateTime.MinValue, 0);
	}

    private void LoadNotificationInfo()
    {
        _notificationStatus = PlayerPrefs.GetInt(_PREF_NOTIFICATION_STATUS, 0);

        switch (_notificationStatus)
        {
            case 0:
                _notificationDate = DateTime.MinValue;
                break;
            case 1:
                // Only status 1 reads the stored string. It holds a DateTime.ToBinary value
                // written by SetNotificationInfo, and FromBinary turns it back into the time.
                Int64 binTime = Convert.ToInt64(PlayerPrefs.GetString(_PREF_NOTIFICATION_STORAGE));
                _notificationDate = DateTime.FromBinary(binTime);
                break;
            case 2:
                _notificationDate = DateTime.MinValue;
                break;
        }
    }

    private void SetNotificationInfo(DateTime newTime, int status = 1)
    {
        _notificationDate = newTime;
        // Stored as a string because PlayerPrefs has no 64-bit integer setter.
        string binTime = newTime.ToBinary().ToString();
        PlayerPrefs.SetString(_PREF_NOTIFICATION_STORAGE, binTime);
        PlayerPrefs.SetInt(_PREF_NOTIFICATION_STATUS, status);
    }

	#endregion

	public void SetData(LevelData data)
	{
		_data = data;
	}

    public override void Escape()
    {
        Back();
    }

	// Index is the button interation slot on popup.
	public void HitButtonIndex(int index)
    {
        if (!PuzzleAvailable())
        {
            UnlockGold();
            return;
        }

        // Any slot up to the current progress plays the puzzle; higher slots are locked and lead
        // to the gold skip offer.
        if (index < _roadblockProgress)
        {
            // Completed puzzle
            PlayPuzzle();
        }
        else if (index == _roadblockProgress)
        {
            // Open newest puzzle
            PlayPuzzle();
        }
		else
        {
            // Can't play locked puzzle
            UnlockGold();
        }
    }

    public void UnlockGold()
    {
        if (IsAnimating)
        {
            return;
        }

        Product skip = ProductList.PassRoadblock;
        if (skip == null)
        {
            Debug.LogError("Pass Roadblock product is null");
            return;
        }

        // Enough virtual currency opens a confirmation popup whose confirm action runs the
        // purchase; otherwise the gold store opens.
        if (ParseModule.WalletController.Currency >= skip.Price(Currency.Virtual))
        {
            RoadblockSkipPopup skipPopup = new RoadblockSkipPopup(() => Purchasing.Store.Purchase
                (skip, (result, receipt) =>
            {
                // After a successful skip, any pending gate reminder is cancelled and its saved
                // state is reset before the popup closes.
                if (result == PurchaseResult.Succeeded)
                {
                    RemoveNotification();
                    Close();
                }
            }));

            UserInterface.System.PopupMachine.Spawn(skipPopup, true);
        }
        else
        {
            StorePopup.SpawnGoldStore(true);
        }
    }

    public void AskFriends()
    {
        if (IsAnimating)
        {
            return;
        }

        // Players who are not logged in to the social service get a connect prompt instead of the
        // ticket request.
        if (!SocialModule.SocialNetwork.Service.IsLoggedIn)
        {
            UserInterface.System.PopupMachine.Spawn(new ConnectHelpPopup("CONH_RoadblockPass"), true);
        }
        else
        {
            UserInterface.System.PopupMachine.Spawn(new RequestTicketPopup(), true);
        }
    }

    public void WatchAd()
    {
    }
}

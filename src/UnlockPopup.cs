/*
 * Runs the unlock popup for either a bestiary entry or a quickplay puzzle pack, chosen by which
 * UnlockPopup constructor was used. On BeginPopup the control copies IsPuzzle, fills the page or
 * the puzzle panel, sets the localized texts, and for entries triggers the documentation
 * achievement. The popup opens as a closed chest: the first tap or Escape plays the open
 * animation, and a later Escape closes it. Try Now switches to the quickplay or the bestiary
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using UserInterface.System;
using I2.Loc;
using ParseModule;

public class UnlockPopup : Popup
{
    /// <summary>
    /// Only set by the entry constructor, so it stays null for puzzle popups.
    /// </summary>
    private BestiaryEntry _entry;

	public bool IsPuzzle { get; private set; }
	public int QpPackIndex { get; private set; }

    public UnlockPopup(BestiaryEntry entry)
    {
        _entry = entry;
		IsPuzzle = false;
    }
	public UnlockPopup(int qpPackIndex)
    {
		QpPackIndex = qpPackIndex;
		IsPuzzle = true;
    }

    protected override string UiToLoad
    {

        get { return "UnlockPopup"; }
    }

    public BestiaryEntry GetEntry()
    {
        return _entry;
    }
}

public class UnlockPopupControl : AnimatedPopupControl
{
	[SerializeField]
	private Transform _spawnParent;
	[SerializeField]
	private Text _starCount;
	[SerializeField]
	private Text _title;
	[SerializeField]
	private Text _tryNowText;
	[SerializeField]
	private Text _continueButton;

	[SerializeField]
	private GameObject _pageObject;
	[SerializeField]
	private GameObject _puzzleObject;
	[SerializeField]
	private Image _puzzleIcon;
	[SerializeField]
	private Text _puzzleTitle;
	[SerializeField]
	private Text _puzzleDescription;

	private GameObject _spawned;

	private bool _isPuzzle;
	private bool playedSound = false;

	/// <summary>
	/// Set once the chest-open trigger fires; after that, Escape closes the popup instead of
	/// opening the chest.
	/// </summary>
	private bool _isTapped;

	public override void BeginPopup()
	{
		base.BeginPopup();
		var popup = GetPopup<UnlockPopup>();
		if (popup != null)
		{
			_isPuzzle = popup.IsPuzzle;
			if(!_isPuzzle)
			{
				SetEntry(popup.GetEntry());
			}
			else
			{
				SetPuzzle(popup.QpPackIndex);
			}
			UpdateTexts();
		}

		// Also runs when no UnlockPopup is found, because _isPuzzle then keeps its false default.
		if (!_isPuzzle)
		{
			AchievementTriggers.UnlockQualityDocumentation();
		}
	}
    public override void BeginPreAnimation()
    {
        base.BeginPreAnimation();

        if (!playedSound)
        {
            AudioPool.Instance.PlaySound(Audio.GetClip("chestAppear"));
            playedSound = true;
        }
    }
    public override void BeginPostAnimation()
    {
        base.BeginPostAnimation();
        AudioPool.Instance.PlayBestiaryUnlockSound();
    }
	public void SetEntry(BestiaryEntry entry)
	{
		_pageObject.SetActive(true);
		_puzzleObject.SetActive(false);

		SpawnPanel(entry.leftResource);

		var totalStars = GameStateController.RetrieveUserTotalStarCount();
		if (_starCount != null)
		{
			// Shows whichever is larger: with a requirement of 30 and 25 stars earned it shows 30,
			// and with 40 earned it shows 40.
			_starCount.text = Mathf.Max(entry.starRequirement, totalStars).ToString();
		}
	}
	public void SetPuzzle(int index)
	{
		_pageObject.SetActive(false);
		_puzzleObject.SetActive(true);

		_puzzleTitle.text = QuickplayMediator.GetPackName(index);
		_puzzleDescription.text = QuickplayMediator.GetPackDescription(index);

		var totalStars = GameStateController.RetrieveUserTotalStarCount();
		if (_starCount != null)
		{
			_starCount.text = totalStars.ToString();
		}

		var packIcon = QuickplayMediator.GetPackIcon(index);

		// Packs without an icon hide the image instead of keeping the prefab's sprite.
		if (packIcon == null)
		{
			_puzzleIcon.gameObject.SetActive(false);
		}
		else
		{
			_puzzleIcon.sprite = packIcon;
		}
	}
	private void ClearSpawn()
	{
		if (_spawned != null)
		{
			Destroy(_spawned);
			_spawned = null;
		}
	}

	private void SpawnPanel(string resource)
	{
		if (_spawnParent == null)
		{
			return;
		}
		// The old panel is removed before the resource checks, so an empty or missing resource
		// leaves the spot empty.
		ClearSpawn();
		if (resource == null)
		{
			return;
		}
		if (resource.Length == 0)
		{
			return;
		}

		// Resources found in the AssetLibrary are loaded from it; others fall back to Unity's
		// Resources folder.
		var prefab = AssetLibrary.AssetExists(resource) ? AssetLibrary.Load<GameObject>(resource) : Resources.Load<GameObject>(resource);
		if (prefab == null)
		{
			return;
		}
		_spawned = Instantiate(prefab);
		if (_spawned == null)
		{
			return;
		}
		_spawned.transform.SetParent(_spawnParent, false);
	}
	public override void Escape()
	{
		if (_isTapped)
		{
			Close();
		}
		else
		{
			TapChest();
		}
	}
    public void TapChest()
    {

        if (_isTapped)
        {

            return;
        }
        // Taps during an animation are ignored and leave _isTapped false, so a later tap can still
        // open the chest.
        if (IsAnimating)
        {
            return;
        }
        AudioPool.Instance.PlaySound(Audio.GetClip("chestOpen"));
        Animator animator = GetComponent<Animator>();
        // Without an Animator there is no chest to open, so the popup just closes.
        if (animator == null)
        {

            Close();
            return;
        }

        animator.SetTrigger("Chest");
        _isTapped = true;
    }

	public void TapTryNow()
	{
		if (_isPuzzle)
		{
			Close();
			StateMachine.LoadNewState(new QuickplayState());
		}
		else
		{
			Close();
			StateMachine.LoadNewState(new BestiaryState(BestiaryState.FromState.Map, true));
		}
	}

	public void TapContinue()
	{
		Close();
	}

	private void UpdateTexts()
	{
		_title.text = ScriptLocalization.Get(_isPuzzle ? "UNLOCK_QPTitle" : "BUN_Title");
		_tryNowText.text = ScriptLocalization.Get(_isPuzzle ? "UNLOCK_TryNow" : "UNLOCK_ViewNow");
		_continueButton.text = ScriptLocalization.Get("UNLOCK_Continue");
	}

	protected override bool WaitForLoad()
	{
		return true;
	}
	protected override bool OverrideBackgroundFaceAmount()
	{
		return false;
	}
}

/*
 * Announces a newly unlocked animal. UnlockAnimalPopup carries the AnimalProduct, and when the
 * popup begins its control fires the skin-unlock achievement for that product and fills the
 * localized texts, description and head sprite. Sounds play around the animation. Try Now closes
 * the popup and opens the bestiary on that animal, while Continue only closes it.
 */
using I2.Loc;
using Purchasing;
using UnityEngine;
using UserInterface.System;
using UnityEngine.UI;

public class UnlockAnimalPopup : Popup
{
	public UnlockAnimalPopup(AnimalProduct product)
	{
		Product = product;
	}

	protected override string UiToLoad
	{
		get { return "UnlockAnimalPopup"; }
	}

	public AnimalProduct Product { get; private set; }
}

public class UnlockAnimalPopupControl : AnimatedPopupControl
{
	private const int _TUTORIAL_ANIMAL_INDEX = 21;

	[SerializeField]
	private Transform _spawnParent;
	[SerializeField]
	private Text _title;
	[SerializeField]
	private Text _tryNowText;
	[SerializeField]
	private Text _continueButton;
	[SerializeField]
	private Text _puzzleTitle;
	[SerializeField]
	private Text _description;
	[SerializeField]
	private Image _animalHead;
	[SerializeField]
	private GameObject _continueButtonObject;

	private GameObject _spawned;

	private AnimalProduct _product;

	/// <summary>
	/// True when the product is the tutorial animal; TapTryNow hands it on to BestiaryState.
	/// </summary>
	private bool _isTutorial;
	/// <summary>
	/// Keeps the chest-appear sound to one play even if the pre-animation starts again.
	/// </summary>
	private bool playedSound = false;

	public override void BeginPopup()
	{
		base.BeginPopup();
		var popup = GetPopup<UnlockAnimalPopup>();
		if (popup != null)
		{
			_product = popup.Product;

			AchievementTriggers.UnlockAnimaSkin(_product.UniqueId);

			SetUp();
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
	private void SetUp()
	{
		_title.text = ScriptLocalization.Get("UNLOCKAN_Title");
		_tryNowText.text = ScriptLocalization.Get("UNLOCKAN_ViewNow");
		_continueButton.text = ScriptLocalization.Get("UNLOCKAN_Continue");

		_description.text = _product.Animal();
		_animalHead.sprite = _product.AnimalHead();

		// For the tutorial animal the Continue button is hidden, so Try Now is the only way
		// forward.
		_isTutorial = _product.UniqueId == _TUTORIAL_ANIMAL_INDEX;
		if (_isTutorial)
		{
			_continueButtonObject.SetActive(false);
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

	public void TapTryNow()
	{
        Close();
        StateMachine.LoadNewState(new BestiaryState(BestiaryState.FromState.Map, _product, _isTutorial));
	}

	public void TapContinue()
	{
		Close();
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

/*
 * Shows one animal in the bestiary as a medal and plays its unlock effect. Init must run first: it
 * stores the animal and the owning container, which every later method reads. It then sets the
 * name, a head sprite or chest icon, a rarity sprite taken from the container, the locked look and
 * the new-icon. A tap sends the selection to the container and clears the new-icon; on a tutorial
 * medal it also asks the container to swap in a regular medal. PlayAnimation runs a coroutine that
 * moves from the locked look, through a seal explosion, to the unlocked look, and triggers the
 * container's own unlock animation.
 */
using Purchasing;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UserInterface.System;

public class BestiaryMedal : MonoBehaviour {
    /// <summary>
    /// Used for both waits in AnimationEnumerator: 1.05 s, then 1.05 − 0.1 = 0.95 s, so the unlock
    /// sequence takes 2.0 s.
    /// </summary>
    private const float _EXPLODE_TIME_F = 1.05f;

    // Serialized properties
    [SerializeField] private Image _medalImage;
    [SerializeField] private Image _headImage;
    [SerializeField] private Text _nameText;
    [SerializeField] private Color _medalUnlockedColor;
    [SerializeField] private Color _medalLockedColor;
    [SerializeField] private GameObject _staticSeal;
    [SerializeField] private GameObject _ribbon;
    [SerializeField] private GameObject _leaves;
    [SerializeField] private Animator _ribbonFade;
    [SerializeField] private Animator _leavesFade;
    [SerializeField] private GameObject _sealExplode;
    [SerializeField] private GameObject _chestIcon;
    [SerializeField] private GameObject _newIcon;
    [SerializeField] private GameObject _selectedIcon;
    [SerializeField] private bool _isTutorial;
    [SerializeField] private GameObject _tutorialHand;

	// Properties
    private AnimalProduct _animal;
    private BestiaryMedalContainer _container;
    private IEnumerator _animationEnumerator;
    
    // Init
    public void Init(AnimalProduct animal, BestiaryMedalContainer container) {
        // Set data
        _animal = animal;
        _container = container;

        // Set visuals
        _nameText.text = _animal.Animal();
        SetHead();
        SetMedalSprite(_container.GetMedalSprite(_animal.Rarity));
        // The medal counts as locked while the animal has not been consumed.
        SetLocked(!_animal.IsConsumed());
        SetNotification(CheckNotification());
        // With -1 as the current id, the selected icon shows only if this animal's UniqueId is -1.
        CheckSelected(-1);
    }

    // Buttons
    public void TapMedal() {
        _container.SelectAnimal(_animal, this);
        // Passing false also marks the animal as seen through BestiaryMediator.
        SetNotification(false);
        if (!_isTutorial) {return;}
        if (_tutorialHand != null) {_tutorialHand.SetActive(false);}
        // The container builds a regular medal in this medal's slot and destroys the object found
        // there, so no further work should follow this call.
        _container.RemoveTutorialOverlay(_animal);
    }

    // Fade the medal image when it's locked
    private void SetMedalLockedColor(bool isLocked) {
        _medalImage.color = isLocked ? _medalLockedColor : _medalUnlockedColor;
    }

    private bool CheckNotification() {
        return BestiaryMediator.ShowAnimalNotification(_animal);
    }

    // Head Icon nonsense
    private void SetHead() {
        // The head shows once the animal is consumed or can be bought with Fiat currency;
        // otherwise the chest icon stands in for it.
        var showHead = _animal.IsConsumed() || _animal.IsPurchasable(Purchasing.Currency.Fiat);
        _chestIcon.SetActive(!showHead);
        _headImage.enabled = showHead;

        if (showHead) {
            _headImage.sprite = _animal.AnimalHead();
        } else {
            // This overrides the name Init set just before, which is why Init calls SetHead after
            // setting the text.
            _nameText.text = string.Empty;
        }
    }

    // Selection
    public void CheckSelected(int currentUp) {
        // State logic
        var isAnimalSelected = false;
        var isLooking = _animal.UniqueId == currentUp;

        // Initialize
        SetSelected(isAnimalSelected, isLooking);

        var bestiaryState = StateMachine.State as BestiaryState;
        if (bestiaryState == null) {
            return;
        }

        // SelectedAnimals is searched by value for this animal's UniqueId.
        for (var i = 0; i < bestiaryState.SelectedAnimals.Count; i++) {
            if (bestiaryState.SelectedAnimals[i] != _animal.UniqueId) {
                continue;
            }

            isAnimalSelected = true;
            break;
        }

        SetSelected(isAnimalSelected, isLooking);
    }

    // Medal coloring
    private void SetMedalSprite(Sprite newSprite) {
        _medalImage.sprite = newSprite;

        var rectTransform = transform as RectTransform;
        if (rectTransform == null) {
            return;
        }

        // Converts the sprite's world bounds to pixels; for example, 1.28 units at 100 pixels per
        // unit gives a 128-pixel-wide rect.
        rectTransform.sizeDelta = newSprite.bounds.size * newSprite.pixelsPerUnit;
    }

    // Animation execution
    [ContextMenu("Set Locked")]
    private void SetLocked() {
        SetLocked(true);
    }

    [ContextMenu("Set Unlocked")]
    private void SetUnlocked() {
        SetLocked(false);
    }

    public void SetLocked(bool isLocked) {
        SetMedalLockedColor(isLocked);
        _ribbon.SetActive(isLocked);
        _leaves.SetActive(isLocked);

        if (isLocked) {
            // Resetting the fade animators puts the ribbon and leaves back at their start, so a
            // later Explode trigger plays from the beginning.
            _ribbonFade.SetTrigger("Reset");
            _leavesFade.SetTrigger("Reset");
        }

        // The explode object is hidden in both branches, so any explosion still showing stops when
        // the state is set directly.
        _sealExplode.SetActive(false);
        _staticSeal.SetActive(isLocked);

        // Note: don't remove new notification when locking
        if (isLocked == false) {
            CheckNotification();
        }
    }

    [ContextMenu("Play Animation")]
    public void PlayAnimation() {
        // Stops a run already in progress, so two coroutines never change the same objects at
        // once.
        if (_animationEnumerator != null) {
            StopCoroutine(_animationEnumerator);
            _animationEnumerator = null;
        }

        _animationEnumerator = AnimationEnumerator();
        StartCoroutine(_animationEnumerator);

        AudioPool.Instance.PlaySound(Audio.GetClip("quickPlayUnlock"));

        _container.PlayUnlockAnimation();
    }

    private IEnumerator AnimationEnumerator() {
        // Starts from the full locked look, so the effect shows even on a medal that is already
        // unlocked.
        SetLocked(true);

        _staticSeal.SetActive(false);
        _sealExplode.SetActive(true);
        _ribbonFade.SetTrigger("Explode");
        _leavesFade.SetTrigger("Explode");

        yield return new WaitForSeconds(_EXPLODE_TIME_F);

        // Halfway through, the medal recolors and the ribbon and leaves vanish, while the seal
        // explosion keeps playing.
        SetMedalLockedColor(false);
        _ribbon.SetActive(false);
        _leaves.SetActive(false);

        yield return new WaitForSeconds(_EXPLODE_TIME_F - .1f);

        // The final SetLocked(false) hides the explosion object and the static seal.
        SetLocked(false);
    }

    public int GetAnimalIndex() {
        // Before Init there is no animal, so -1 is returned; container lookups by id will not
        // match this medal.
        if (_animal == null) {
            return -1;
        }

        return _animal.UniqueId;
    }

    public AnimalProduct GetAnimal() {
        return _animal;
    }

    public void SetNotification(bool isOn) {
        if (_newIcon == null) {
            return;
        }

        _newIcon.SetActive(isOn);
        // Hiding the icon marks the animal as seen; showing it leaves it new until then.
        if (!isOn)
            BestiaryMediator.SetAnimalSeen(_animal.UniqueId, true);
    }

    // Selected icon is what look at to see
    public void SetSelected(bool isSelected, bool isLooking) {
        // Only isLooking drives the icon.
        _selectedIcon.SetActive(isLooking);
    }
}

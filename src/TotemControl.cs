/*
 * UI control for the totem spin screen. It links the slider to the scene's TotemLever, shows or
 * hides the options menu, the continue button and a tutorial overlay, and pulses the buy animation
 * when spin tokens run out. TotemMachine start and end actions hide the buttons during a spin and
 * restore them afterwards. GameStateController token updates refresh the continue button while
 * subscribed. The overlay shows on a first visit until the slider moves and reappears after idle
 * time, but neither path shows it while tokens are zero or below.
 */
using ParseModule;
using UnityEngine;
using UnityEngine.UI;
using UserInterface.Store;
using UserInterface.System;

public class TotemControl : UiControl
{
    /// <summary>
    /// PlayerPrefs key whose presence alone marks the tutorial as done. The stored value is never
    /// read.
    /// </summary>
    private const string _TUT_PREF = "TotemTutorialComplete";

    [SerializeField]
    private Slider _totemSlider;

    [SerializeField]
    private LerpCanvasGroup _tutorialOverlay;

    [SerializeField]
    private LerpCanvasGroup _continueButton;

    [SerializeField]
    private LerpCanvasGroup _optionsMenu;

    [SerializeField]
    private Animator _buyAnimator;

    [SerializeField]
    private RuntimeAnimatorController _normAnim;

    [SerializeField]
    private RuntimeAnimatorController _pulseAnim;

    private float _ticker;

    private bool _tutorialComplete = true;

    /// <summary>
    /// Idle seconds before the overlay reappears: 8 the first time, then 10 after each showing.
    /// </summary>
    private float _tickerMax = 8;

    private void ReadTutorialStatus()
    {
        _tutorialComplete = PlayerPrefs.HasKey(_TUT_PREF);

        SetTutorialStatus(!_tutorialComplete, isInstant: true);
    }

    private void SetTutorialStatus(bool isActive = false, bool isInstant = false)
    {
        // With no tokens left, the overlay is hidden whatever the caller asked for.
        if (GameStateController.GameState.SpinTokens <= 0)
        {
            isActive = false;
        }

        if (!isInstant)
            _tutorialOverlay.SetVisible(isActive);
        else
            _tutorialOverlay.SetVisibleInstant(isActive);
    }

    private void SetBuyPulse(bool pulse)
    {
        _buyAnimator.runtimeAnimatorController = pulse ? _pulseAnim : _normAnim;
    }

    public void BackToMap()
    {
        if (TotemMachine.Instance.spinning)
        {
            return;
        }

        TotemState state = StateMachine.State as TotemState;
        if(state == null)
            return;
        
        state.ExitTotem();
    }

    public void OpenStore()
    {
        UserInterface.Store.StorePopup.SpawnTotemStore();
    }

    private void Start()
    {
        TotemMachine.SetStartActions(HideButtons);
        TotemMachine.SetEndActions(ShowButtons);

        _continueButton.SetVisibleInstant(false);

        AudioPool.Instance.PlayNewMusic(Audio.GetClip("totemMusic"), musicVolume: 0.7f);
        ReadTutorialStatus();

        // If no lever is found, the token setup and event subscription below are skipped.
        TotemLever lever = FindObjectOfType<TotemLever>();

        if (lever == null)
        {
            Debug.LogError("Could not find totem lever to link slider!", this);

            return;
        }

        lever.Init(_totemSlider);

        // TokenUpdated below acts only when _continueButton.GetVisible() is true after this call.
        _continueButton.SetVisible(GameStateController.GameState.SpinTokens <= 0);

        TokenUpdated(GameStateController.GameState.SpinTokens);

        GameStateController.TokensUpdateEvent += TokenUpdated;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        GameStateController.TokensUpdateEvent -= TokenUpdated;
    }


    /// <summary>
    /// Ignored while the continue button is hidden, such as during a spin after HideButtons.
    /// ShowButtons sets both the button and the pulse again afterwards.
    /// </summary>
    private void TokenUpdated(int tokens)
    {
        if(!_continueButton.GetVisible())
            return;

        _continueButton.SetVisible(tokens <= 0);

        SetBuyPulse(tokens <= 0);
    }

    /// <summary>
    /// Any slider movement resets the idle timer. The first movement while the overlay is shown
    /// saves tutorial completion and hides the overlay.
    /// </summary>
    public void SliderMoved()
    {
        _ticker = 0;

        if (!_tutorialOverlay.GetVisible())
        {
            return;
        }

        if (!_tutorialComplete)
        {
            PlayerPrefs.SetInt(_TUT_PREF, 1);
            _tutorialComplete = true;
        }

        SetTutorialStatus();
    }

    public void HideButtons()
    {
        _optionsMenu.SetVisible(false);
        _continueButton.SetVisible(false);
        SetBuyPulse(false);
    }

    public void ShowButtons()
    {
        _ticker = 0;

        _optionsMenu.SetVisible(true);
        _continueButton.SetVisible(GameStateController.GameState.SpinTokens <= 0);
        SetBuyPulse(GameStateController.GameState.SpinTokens <= 0);
    }
    
    public void OpenOptions()
    {
        PopupMachine.Spawn(new MenuPopup());
    }

    private void Update()
    {
        // The idle timer pauses while the overlay is up, while there are no tokens, or while any
        // popup is active.
        if (_tutorialOverlay.GetVisible() || GameStateController.GameState.SpinTokens <= 0 || PopupMachine.IsPopupActive)
        {
            return;
        }

        _ticker += Time.deltaTime;

        if (_ticker > _tickerMax)
        {
            _ticker = 0;
            _tickerMax = 10;

            _tutorialOverlay.SetVisible(true);
        }
    }
}

/*
 * Fades a CanvasGroup in or out. SetVisible records the direction and starts the base lerp, whose
 * curve output becomes alpha directly when showing, or is inverted when hiding. Start adopts the
 * group's current alpha as the initial visible state unless a SetVisible call already set it.
 */
using UnityEngine;

public class LerpCanvasGroup : LerpBehaviour {
    private const float _DISABLE_THRESHOLD = 0.99f;

    [SerializeField]
    private CanvasGroup _applyTo;

    [SerializeField]
    private bool _neverInteract;

    [SerializeField]
    private bool _alwaysInteract;

    private bool _show;
    private bool _preset;
    
    private void Start() {
        if (_applyTo == null) {
            _applyTo = GetComponent<CanvasGroup>();
        }

        if (_applyTo == null) {
            return;
        }

        if (_preset) {
            return;
        }

        // Only alpha above 0.99 counts as shown, so a half-faded group starts as hidden.
        _show = _applyTo.alpha > _DISABLE_THRESHOLD;
        _preset = true;
    }

    protected override void LerpUpdate(float progress) {
        base.LerpUpdate(progress);
        SetAlpha(_show ? progress : 1 - progress);
    }

    private void SetAlpha(float amount) {
        if (_applyTo == null) {
            _applyTo = GetComponent<CanvasGroup>();
        }

        if (_applyTo == null) {
            return;
        }

        _applyTo.alpha = amount;
        // Raycasts and interaction turn on only once the group is nearly opaque. The override
        // flags are applied afterwards, so _alwaysInteract wins if both flags are set.
        _applyTo.blocksRaycasts = amount > _DISABLE_THRESHOLD;
        _applyTo.interactable = amount > _DISABLE_THRESHOLD;

        if (_neverInteract)
        {
            _applyTo.blocksRaycasts = false;
            _applyTo.interactable = false;
        }

        if (_alwaysInteract)
        {
            _applyTo.blocksRaycasts = true;
            _applyTo.interactable = true;
        }
    }
    
    public bool GetVisible() {
        return _show;
    }

    public void SetVisible(bool show) {
        // Until a state has been preset, this always fades, even if _show already matches.
        if (_show == show && _preset) {
            return;
        }

        _preset = true;
        _show = show;
        LerpStart();
    }

    public void SetVisibleInstant(bool show) {
        _preset = true;
        _show = show;
        SetAlpha(_show ? 1f : 0f);
    }
}

/*
 * Base for components that play a timed 0-to-1 animation. A subclass calls LerpStart; then each
 * frame Update advances progress by deltaTime over _lerpTime, passes it through the curve and
 * hands the result to LerpUpdate until progress reaches 1.
 */
using UnityEngine;

public abstract class LerpBehaviour : MonoBehaviour {
    [SerializeField]
    [Header("Lerp Data")]
    private AnimationCurve _lerpCurve;

    private bool _active;
    private float _lerpProgress;

    [SerializeField]
    private float _lerpTime = 0.3f;

    private void Awake() {
        LerpReset();
    }

    private void Update() {
        if (!_active) {
            return;
        }

        // With _lerpTime 0.3 and 0.15 s frames, progress goes 0.5, then 1.0, so it clamps and
        // stops on the second frame.
        _lerpProgress += Time.deltaTime / _lerpTime;
        if (_lerpProgress >= 1f) {
            _lerpProgress = 1f;
            _active = false;
        }

        LerpUpdate(_lerpCurve.Evaluate(_lerpProgress));
    }

    protected virtual void LerpUpdate(float progress) {

    }

    protected virtual void LerpReset() {
        _active = false;
        _lerpProgress = 0f;
    }

    protected void LerpStart(float initialProgress = 0f)
    {
        _active = true;
        _lerpProgress = initialProgress;
    }

    public void SetLerpTime(float time)
    {
        _lerpTime = time;
    }
}

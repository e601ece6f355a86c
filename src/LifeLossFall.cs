using UnityEngine;

/// <summary>
/// The life that falls away when a level is given up: drops the object and fades it out over the
/// lerp time. Callers wait WaitTime seconds before they go on.
/// </summary>
public class LifeLossFall : LerpBehaviour
{
    [SerializeField]
    private float _fallDistance = 200f;

    [SerializeField]
    private float _waitTime = 1f;

    [SerializeField]
    private CanvasGroup _fade;

    private Vector3 _startPosition;

    public float WaitTime
    {
        get { return _waitTime; }
    }

    public void StartLerp()
    {
        _startPosition = transform.localPosition;
        LerpStart();
    }

    protected override void LerpUpdate(float progress)
    {
        base.LerpUpdate(progress);
        transform.localPosition = _startPosition + Vector3.down * (_fallDistance * progress);
        if (_fade != null)
        {
            _fade.alpha = 1f - progress;
        }
    }
}

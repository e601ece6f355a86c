using UnityEngine;

/// <summary>
/// Shakes a transform (the main camera's unless one is set) around where it stood when the shake
/// started: StartShake ramps up to the amount over the given time, EndShake ramps back down and
/// puts the transform back.
/// </summary>
public class CameraShake : MonoBehaviour
{
    [SerializeField]
    private Transform _target;

    private Vector3 _origin;
    private float _amount;
    private float _strength;
    private float _rampTime;
    private bool _shaking;
    private bool _ending;

    public void StartShake(float rampTime, float amount)
    {
        if (_target == null && Camera.main != null)
            _target = Camera.main.transform;
        if (_target == null)
            return;
        if (!_shaking)
            _origin = _target.localPosition;
        _amount = amount;
        _rampTime = rampTime;
        _shaking = true;
        _ending = false;
    }

    public void EndShake(float rampTime)
    {
        _rampTime = rampTime;
        _ending = true;
    }

    private void Update()
    {
        if (!_shaking || _target == null)
            return;
        float step = _rampTime > 0f ? _amount * Time.deltaTime / _rampTime : _amount;
        _strength = _ending ? Mathf.Max(0f, _strength - step) : Mathf.Min(_amount, _strength + step);
        if (_ending && _strength <= 0f)
        {
            _shaking = false;
            _target.localPosition = _origin;
            return;
        }
        _target.localPosition = _origin + new Vector3(Random.Range(-_strength, _strength), Random.Range(-_strength, _strength), 0f);
    }
}

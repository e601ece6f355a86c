/*
 * Moves a light image steadily upward from its start position while its colour blends from
 * _startColor to _endColor. When a cycle ends, it jumps back and repeats with a new random speed
 * and duration.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseSuccessTotemLight : MonoBehaviour
{
    [SerializeField]
    RectTransform _transform;

    [SerializeField]
    Image _image;

    [SerializeField]
    float _yPerMin;

    [SerializeField]
    float _yPerMax;

    [SerializeField]
    float _timeMin;

    [SerializeField]
    float _timeMax;

    [SerializeField]
    Color _startColor;
    [SerializeField]
    Color _endColor;

    float _ticker;
    Vector2 _startPos;
    float _endTime;
    float _yPer;

    void Start()
    {
        if(_transform == null)
        {
            _transform = transform as RectTransform;
        }
        if(_image == null)
        {
            _image = GetComponent<Image>();
        }

        Restart(true);
    }

    void Restart(bool isNew = false)
    {
        if(isNew)
        {
            // The start position is stored only once, so every cycle begins at the original spot
            // and not where the last one ended.
            _startPos = _transform.anchoredPosition;
        }

        _yPer = UnityEngine.Random.Range(_yPerMin, _yPerMax);
        _endTime = UnityEngine.Random.Range(_timeMin, _timeMax);
        // The first cycle begins at a random point within its duration, and later cycles begin at
        // zero.
        _ticker = isNew ? UnityEngine.Random.Range(0f, _endTime) : 0f;
    }

    void Update()
    {
        //y = mx + b
        float newY = (_yPer * _ticker) + _startPos.y;

        _transform.anchoredPosition = new Vector2(_transform.anchoredPosition.x, newY);

        // This runs from 0 toward 1 over the cycle, and Color.Lerp clamps anything past 1.
        float lerp = _ticker / _endTime;
        _image.color = Color.Lerp(_startColor, _endColor, lerp);

        _ticker += Time.deltaTime;
        if(_ticker >= _endTime)
        {
            Restart();
        }
    }

    /// <summary>
    /// Editor menu helper that fills both references from this object's own components.
    /// </summary>
    [ContextMenu("Find Assignments")]
    void FindValues()
    {
        _transform = transform as RectTransform;
        _image = GetComponent<Image>();
    }
}

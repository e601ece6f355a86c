/*
 * Classifies mouse button 0 drags as swipes and forwards left and right swipes to the serialized
 * QuickplayPackControl. On press it records the start position and time. On release it requires
 * both a minimum speed and a minimum distance, then compares the drag direction with the x axis
 * and, failing that, the y axis, accepting a match within 30 degrees. Up, down and non-swipe
 * releases go to empty handlers, so only horizontal swipes have any effect.
 */
using UnityEngine;

public class QuickplayPackSwipe : MonoBehaviour
{
    private const float _angleRange = 30;
    private const float _minSwipeDist = 25f;
    /// <summary>
    /// In pixels per second. The drag distance divided by the press duration must exceed this.
    /// </summary>
    private const float _minVelocity = 500;

    [SerializeField]
    private QuickplayPackControl _control;

    private Vector2 _startPosition;
    private float _swipeStartTime;
    private readonly Vector2 _xAxis = new Vector2(1.0f, 0);
    private readonly Vector2 _yAxis = new Vector2(0, 1.0f);

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _startPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            _swipeStartTime = Time.time;
        }

        if (Input.GetMouseButtonUp(0))
        {
            bool swipeOccurred = false;

            var timeOffset = Time.time - _swipeStartTime;

            var finalPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            var swipeDirectionVector = finalPosition - _startPosition;

            // If press and release fall in the same frame, timeOffset is zero. A nonzero drag then
            // gives infinity, while a zero drag gives NaN, which fails the comparison below.
            var swipeVelocity = swipeDirectionVector.magnitude / timeOffset;

            if (swipeVelocity > _minVelocity && swipeDirectionVector.magnitude > _minSwipeDist)
            {
                swipeDirectionVector.Normalize();

                // For a unit vector, the dot product with the x axis is the cosine of its angle,
                // so Acos gives 0 degrees for a rightward drag and 180 for a leftward one. For
                // example, direction (0.9, 0.44) gives about 26 degrees, which counts as a right
                // swipe.
                float angle = Vector2.Dot(swipeDirectionVector, _xAxis);
                angle = Mathf.Acos(angle) * Mathf.Rad2Deg;

                if (angle < _angleRange)
                {
                    OnSwipeRight();

                    swipeOccurred = true;
                }
                else if (180 - angle < _angleRange)
                {
                    OnSwipeLeft();

                    swipeOccurred = true;
                }
                else
                {
                    // Same test against the y axis. Input.mousePosition y grows upward, so an
                    // angle near 0 means an upward drag.
                    angle = Vector2.Dot(swipeDirectionVector, _yAxis);
                    angle = Mathf.Acos(angle) * Mathf.Rad2Deg;

                    if (angle < _angleRange)
                    {
                        OnSwipeTop();

                        swipeOccurred = true;
                    }
                    else if (180 - angle < _angleRange)
                    {
                        OnSwipeBottom();

                        swipeOccurred = true;
                    }
                }
            }


            // Slow, short or diagonal releases also reach OnSwipeTop, which does nothing.
            if (!swipeOccurred)
            {
                OnSwipeTop();
            }
        }
    }

    private void OnSwipeLeft()
    {
        _control.SwipeLeft();
    }

    private void OnSwipeRight()
    {
        _control.SwipeRight();
    }

    private void OnSwipeTop()
    {
    }

    private void OnSwipeBottom()
    {
    }
}

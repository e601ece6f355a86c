using UnityEngine;
using UnityEngine.UI;

namespace UserInterface.System
{
    /// <summary>
    /// Moves an image's fill amount to a target over the lerp time. Targets are mapped through
    /// _fillCurve, so the fill can run faster at one end of the bar than the other.
    /// </summary>
    public class LerpImageFill : LerpBehaviour
    {
        [SerializeField]
        private Image _imageTarget;

        [SerializeField]
        protected AnimationCurve _fillCurve;

        private float _target;

        protected Image ImageTarget { get { return _imageTarget; } }

        /// <summary>
        /// The fill the current lerp started from.
        /// </summary>
        protected float PreviousValue { get; private set; }

        /// <summary>
        /// Starts a lerp from the current fill to the curve value of newTarget (clamped to 0..1),
        /// and returns that value.
        /// </summary>
        public virtual float SetTarget(float newTarget)
        {
            PreviousValue = _imageTarget.fillAmount;
            _target = _fillCurve.Evaluate(Mathf.Clamp01(newTarget));
            LerpStart();
            return _target;
        }

        protected override void LerpUpdate(float progress)
        {
            base.LerpUpdate(progress);
            _imageTarget.fillAmount = Mathf.Lerp(PreviousValue, _target, progress);
        }
    }
}

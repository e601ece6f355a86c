/*
 * Extends the lerped image fill into a progress bar with star markers, a roadblock mode and
 * fill-driven effects. SetStarLocations must run before SetTarget, because SetTarget reads the
 * curve-mapped star values it stores to show each star once the target reaches it. Each lerp step
 * recolours the fill, fills the roadblock image with the remainder, toggles the particles and
 * stretches the glow.
 */
using UnityEngine;
using UnityEngine.UI;
using UserInterface.System;

public class GridFillBar : LerpImageFill
{
   /// <summary>
   /// The fill particles are active only above this fill amount.
   /// </summary>
   private const float _PARTICLE_THRESHOLD = .02f;

   [SerializeField]
   private Image _imageTargetRoadblock;

   [SerializeField]
   private GameObject[] _showWhenStandard;
   [SerializeField]
   private GameObject[] _showWhenRoadblock;

   [SerializeField]
   private GameObject _fillBarParticles;

   [Header("Star Data")]
   [SerializeField]
   private RectTransform[] _starTransforms;
   [SerializeField]
   private Animator[] _starAnimators;
   [SerializeField]
   private ParticleSystem[] _starParticles;
   [SerializeField]
   private float _edgePosition;

   [SerializeField]
   private RectTransform _glowRect;

   [SerializeField]
   private Color _startColor;
   [SerializeField]
   private Color _endColor;

   private float[] _normStars;

   private bool _isRoadblock;

   private bool[] _starParticlesShowing;

   private bool _firstSet = true;

   public void SetStarLocations(float oneStar, float twoStar, float threeStar)
   {
      SetStarLocations(new float[] { oneStar, twoStar, threeStar });
   }

   public void SetStarLocations(float[] starLocations)
   {
      // Extra entries in either the given locations or the transforms are ignored.
      int min = Mathf.Min(starLocations.Length, _starTransforms.Length);
      _normStars = new float[min];
      for (int i = 0; i < min; i++)
      {
         float loc = Mathf.Clamp01(starLocations[i]);
         float curveEvaluation = _fillCurve.Evaluate(loc);
         _normStars[i] = curveEvaluation;

         // Maps 0..1 onto -_edgePosition..+_edgePosition; with edge 200 and evaluation 0.75, the
         // position is -200 + 0.75 * 400 = 100.
         float starPos = -_edgePosition + curveEvaluation * (_edgePosition * 2.0f);
         _starTransforms[i].anchoredPosition = new Vector2(starPos, _starTransforms[i].anchoredPosition.y);
      }
   }

   public void DisableStars()
   {
      for (int i = 0; i < _starTransforms.Length; i++)
      {
         _starTransforms[i].gameObject.SetActive(false);
      }
   }

   public override float SetTarget(float newTarget)
   {
      float parentTarget = base.SetTarget(newTarget);

      if (_starAnimators == null)
      {
         return parentTarget;
      }
      // A star shows when its value is at or below the target; an inactive animator is skipped,
      // but its particle still gets the request.
      for (int i = 0; i < _starAnimators.Length && i < _normStars.Length; ++i)
      {
         if (_starAnimators[i].gameObject.activeInHierarchy)
         {
            _starAnimators[i].SetBool("Show", _normStars[i] <= parentTarget);
         }
         PlayStarParticle(i, _normStars[i] <= parentTarget);
      }

      return parentTarget;
   }

   private void PlayStarParticle(int index, bool show)
   {
      if (_starParticlesShowing == null)
         _starParticlesShowing = new bool[_starParticles.Length];

      // Acts only on a change, so repeating a target does not restart the particles; the state is
      // saved only when the particle is active, so an inactive one is tried again later.
      if (index < _starParticlesShowing.Length && _starParticlesShowing[index] != show)
      {
         if (index < _starParticles.Length && _starParticles[index].gameObject.activeInHierarchy)
         {
            // Clearing and simulating to zero reset the system before it plays or stops.
            _starParticles[index].Clear(true);
            _starParticles[index].Simulate(0.0f, true, true);

            if (show)
            {
               _starParticles[index].Play(true);
            }
            else
            {
               _starParticles[index].Stop(true);
            }

            _starParticlesShowing[index] = show;
         }
      }
   }

   protected override void LerpUpdate(float progress)
   {
      base.LerpUpdate(progress);

      // Covers the unfilled part; a previous value of 0.3 gives 0.7.
      _imageTargetRoadblock.fillAmount = 1.0f - this.PreviousValue;

      ImageTarget.color = Color.Lerp(_startColor, _endColor, ImageTarget.fillAmount);

      if (_fillBarParticles != null)
      {
         _fillBarParticles.SetActive(ImageTarget.fillAmount > _PARTICLE_THRESHOLD);
      }

      if (_glowRect == null)
         return;
      _glowRect.anchorMax = new Vector2(ImageTarget.fillAmount, _glowRect.anchorMax.y);
   }

   public void SetRoadblock(bool isRoadblock)
   {      
      // _firstSet makes the first call apply even when it matches the default of false.
      if(_isRoadblock == isRoadblock && !_firstSet)
      {
         return;
      }
      _firstSet = false;
      _isRoadblock = isRoadblock;
      
      for(int i = 0; i < _showWhenStandard.Length; ++i)
      {
         GameObject go = _showWhenStandard[i];
         go.SetActive(!_isRoadblock);
      }
      
      for(int i = 0; i < _showWhenRoadblock.Length; ++i)
      {
         GameObject go = _showWhenRoadblock[i];
         go.SetActive(_isRoadblock);
      }
   }
}

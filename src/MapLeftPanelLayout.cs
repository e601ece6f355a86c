using UnityEngine;
using I2.Loc;
using UserInterface.System;

[RequireComponent(typeof(RectTransform))]
public class MapLeftPanelLayout : MonoBehaviour
{
   [SerializeField] private RectTransform _rectTransform;

   /// <summary>
   /// Sets the Y value of the layout based on the ascpect ratio (allows aligning below the Facebook Icon in the Map scene
   /// </summary>
   [SerializeField] private float _overY;
   [SerializeField] private float _underY = -109;
   [SerializeField] private float _overAspect = .975f;

   void Start()
   {
      this.SetPos(ResolutionDetector.Instance.CurrentResolution, ResolutionDetector.IsPortrait());
      // The handler is removed in OnDestroy so a destroyed panel is not called after a resolution
      // change.
      ResolutionDetector.ResolutionChanged += this.SetPos;
   }

   private void OnDestroy()
   {
      ResolutionDetector.ResolutionChanged -= this.SetPos;
   }
   
   private void SetPos(IntVector2 newRes, bool isPortrait)
   {
      // The cast keeps the division from being an integer one; 1080x1920 gives 0.5625, which is
      // under 0.975, so the panel uses _underY.
      float curAspect = (float)newRes.x / newRes.y;
      _rectTransform.anchoredPosition = new Vector2(_rectTransform.anchoredPosition.x, curAspect > _overAspect ? _overY : _underY);
   }
}

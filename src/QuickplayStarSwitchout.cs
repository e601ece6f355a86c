/*
 * Swaps an Image's sprite when Switchout is called and can also resize a RectTransform. A missing
 * reference falls back to the component on the same GameObject. With no image nothing changes, and
 * with no transform only the resize is skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickplayStarSwitchout : MonoBehaviour
{
   [SerializeField]
   private Image _target;
   [SerializeField]
   private Sprite _switchTo;
   [SerializeField]
   private bool _resize;
   [SerializeField]
   private Vector2 _newSize;
   [SerializeField]
   private RectTransform _targetTransform;

   public void Switchout()
   {
      if(_target == null)
      {
         _target = GetComponent<Image>();
      }

      if(_target == null)
      {
         return;
      }

      _target.sprite = _switchTo;

      if(!_resize)
         return;

      if(_targetTransform == null)
      {
         _targetTransform = GetComponent<RectTransform>();
      }

      if(_targetTransform == null)
         return;

      _targetTransform.sizeDelta = _newSize;
   }
}

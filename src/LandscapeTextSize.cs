/*
 * Sets a Text's best-fit maximum size from the orientation, once at start and again on each
 * ResolutionDetector change event. The handler is removed on destroy so the static event keeps no
 * destroyed component.
 */
using UnityEngine;
using UnityEngine.UI;

using UserInterface.System;

public class LandscapeTextSize : MonoBehaviour
{
    [SerializeField] Text _applyTo;
    [SerializeField] int _portraitSize = 1;
    [SerializeField] int _landscapeSize = 2;
    
    void Start()
    {
        ResolutionChange(ResolutionDetector.Instance.CurrentResolution, ResolutionDetector.IsPortrait());

        ResolutionDetector.ResolutionChanged += ResolutionChange;
    }

    protected void OnDestroy()
    {
        ResolutionDetector.ResolutionChanged -= ResolutionChange;
    }

    void ResolutionChange(IntVector2 currentResolution, bool isPortrait)
    {
        // The target is resolved on each call: an unset field falls back to a Text on this object,
        // and with neither the call does nothing.
        if(_applyTo == null)
        {
            _applyTo = GetComponent<Text>();
        }
        if(_applyTo == null)
        {
            return;
        }

        var newSize = isPortrait ? _portraitSize : _landscapeSize;
        // Only the best-fit upper limit changes, so this has an effect only when the Text uses
        // best fit.
        _applyTo.resizeTextMaxSize = newSize;
    }
}

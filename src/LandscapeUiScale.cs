/*
 * Scales this transform uniformly by one factor in portrait and another in landscape, applied at
 * start and on every resolution change, unsubscribing on destroy.
 */
using UnityEngine;

using UserInterface.System;

public class LandscapeUiScale : MonoBehaviour
{
    [SerializeField] float _portraitScale = 1.00f;
    [SerializeField] float _landscapeScale = 1.775f;
    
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
        var newScale = isPortrait ? _portraitScale : _landscapeScale;
        // All three axes get the same factor, e.g. landscape with defaults gives (1.775, 1.775,
        // 1.775), replacing any scale set in the editor.
        transform.localScale = new Vector3(newScale, newScale, newScale);
    }
}

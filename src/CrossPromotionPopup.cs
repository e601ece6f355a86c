/*
 * Popup carrying the promotion prefab that its control instantiates.
 */
using UnityEngine;
using UserInterface.System;

public class CrossPromotionPopup
    : Popup
{
    private GameObject _promotion;

    public CrossPromotionPopup(GameObject promotion)
    {
        _promotion = promotion;
    }

    protected override string UiToLoad
    {
        get { return "CrossPromotionPopup"; }
    }

    /// <summary>
    /// Returns the object given to the constructor, which may be null.
    /// </summary>
    public GameObject GetPromotion()
    {
        return _promotion;
    }
}

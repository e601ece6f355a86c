using UnityEngine;
using UserInterface.System;

/// <summary>
/// A popup to control the life system, mainly used to buy new ones
/// </summary>
public class LifePopup : Popup
{
    /// <summary>
    /// Create a life popup
    /// </summary>
    /// <param name="purchaseFlow">
    /// If the buy flow should be shown. When to true, it will substitue "play now" with "wait"
    /// </param>
    public LifePopup(bool purchaseFlow = false)
    {
        // Read by LifePopupControl through GetPopup; defaults to false.
        IsPurchaseFlow = purchaseFlow;
    }

    #region implemented abstract members of Popup

    protected override string UiToLoad
    {
        get
        {
            return "LifePopup";
        }
    }

    #endregion

    /// <summary>
    /// The popup should act as a purchase flow (wait to complete the purchase). Shows a "wait" instead of
    /// load
    /// </summary>
    public bool IsPurchaseFlow { get; private set; }
}

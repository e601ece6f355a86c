using UnityEngine;
using UserInterface.System;
using System;

/// <summary>
/// A daily popup simply shows a certain popup every day (or any specified interval), with
/// the data related to that popup
/// </summary>
public class DailyPopupTracker
{
    /// <summary>
    /// The unique name of the tracker, it will usually have the popup name
    /// </summary>
    public virtual string Name { get; private set; }

    /// <summary>
    /// The daily popup rate
    /// </summary>
    public virtual TimeSpan RefreshRate { get; private set; }

    /// <summary>
    /// The last time the popup was shown
    /// </summary>
    public DateTime lastReveal;

    /// <summary>
    /// Returns true if the specified daily popup can be shown
    /// </summary>
    public bool CanShow()
    {
        // Strictly greater, and based on local time; a default lastReveal makes this true at once.
        return DateTime.Now - lastReveal > RefreshRate;
    }

    /// <summary>
    /// If the popup can be shown on the first run of the app
    /// </summary>
    public virtual bool CanShowFirstRun()
    {
        // Trackers stay hidden on the first run unless a subclass overrides this.
        return false;
    }

    /// <summary>
    /// Resets the popup timer
    /// </summary>
    public void SetLastReveal()
    {
        // Call when the popup is actually shown, or CanShow stays true.
        lastReveal = DateTime.Now;
    }

    public virtual void CreatePopup(Action<Popup> callback)
    {
        // Subclasses must override this; the base never invokes the callback.
        Debug.LogError("Popup creation not implemented");
    }
}

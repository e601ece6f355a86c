using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Provide a button which can be used to select/deselect all the friends shown in a
/// mode select
/// </summary>
public class SelectAllFriendsButton : MonoBehaviour
{
    public Image tick;

    private bool selectionStatus = true;

    /// <summary>
    /// Load the initial UI state
    /// </summary>
    void Start()
    {
        // Copies the tick's starting visibility so the first toggle flips from what is actually
        // shown, not from the field default of true.
        selectionStatus = tick.enabled;
    }

    /// <summary>
    /// Inverses the visual select indicator of the select all button
    /// </summary>
    public void ToggleTick()
    {
        selectionStatus = !selectionStatus;
        // The tick image is the only visual state; the flag and image stay in step.
        tick.enabled = selectionStatus;
    }
}

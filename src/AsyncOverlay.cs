using UnityEngine;
using UserInterface.System;

/// <summary>
/// A busy overlay over the whole screen, above the popups, while something loads in the
/// background. Open shows one; Close removes it.
/// </summary>
public class AsyncOverlay : MonoBehaviour
{
    private const string _RESOURCE = "AsyncOverlay";

    /// <summary>
    /// Null when the overlay could not be spawned.
    /// </summary>
    public static AsyncOverlay Open()
    {
        return MainCanvas.Add<AsyncOverlay>(_RESOURCE, UiDepth.Foreground);
    }

    /// <summary>
    /// Closing twice does nothing more.
    /// </summary>
    public void Close()
    {
        if (this == null)
        {
            return;
        }

        Destroy(gameObject);
    }
}

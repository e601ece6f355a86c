using UnityEngine;
using UnityEngine.UI;

using UserInterface.System;

/// <summary>
/// Instead of adding star displays on the canvas always and cluttering it up, you can add an area that will spawn the stars when needed.
/// This must be added on an object inside the main canvas, preferably in the same state as the star display. Remember to add the StarDisplay
/// prefab into the right resource path for the state under resources. It adds a RectTransform automatically if you haven't or you can set
/// one yourself.
/// </summary>
public class StarDisplaySpawn : MonoBehaviour
{
    /// <summary>
    /// The prefab name where the StarDisplay is stored for Resources.Load
    /// </summary>
    const string _STAR_DISPLAY_RESOURCE = "StarDisplayBase";

    /// <summary>
    /// Spawns a StarDisplay instance at the same position and size as the RectTransform attached to this same game object.
    /// </summary>
    /// <returns>The StarDisplay instance spawned.</returns>
    public StarDisplay Spawn()
    {
        RectTransform container = GetComponent<RectTransform>();
        if (container == null)
        {
            return null; // Don't spawn without a proper container!
        }

        MonoBehaviour starDisplay;

        // A UI state's own resource wins; any other state, or a non-MonoBehaviour resource, falls
        // back to Resources.
        if (StateMachine.State is UiState)
        {
            UiState state = StateMachine.State as UiState;
            Object res = state.GetResource(_STAR_DISPLAY_RESOURCE);
            if (res is MonoBehaviour)
            {
                starDisplay = res as MonoBehaviour;
            }
            else
            {
                starDisplay = Resources.Load<MonoBehaviour>(_STAR_DISPLAY_RESOURCE);
            }
        }
        else
        {
            starDisplay = Resources.Load<MonoBehaviour>(_STAR_DISPLAY_RESOURCE);
        }

        if (starDisplay == null)
        {
            return null; // Only spawn if there's an available prefab to spawn from!
        }

        // Places the prefab inside the container under the "OptionsMenu" name given here. The
        // result is null if adding fails.
        MonoBehaviour spawned = MainCanvas.Add<MonoBehaviour>(starDisplay, container, "OptionsMenu", false);
        if (spawned == null)
        {
            return null;
        }

        // Null when the spawned prefab carries no StarDisplay.
        return spawned.GetComponent<StarDisplay>();
    }
}

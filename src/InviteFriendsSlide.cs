using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The invite friend popup's slide, containing an avatar image and a name text
/// </summary>
public class InviteFriendsSlide : MonoBehaviour
{
    /// <summary>
    /// Exposed so the owning popup can read or listen to this slide's selection state.
    /// </summary>
    public Toggle ToggleButton
    {
        get
        {
            return _toggleButton;
        }
    }

    /// <summary>
    /// Sets the friend's name
    /// </summary>
    public void SetText(string newText)
    {
        // Replaces the label every call; the slide keeps no copy of the name.
        _nameText.text = newText;
    }

    /// <summary>
    /// Currently deprecated temporarilly
    /// </summary>
    public void Selected(bool selected)
    {

    }

    /// <summary>
    /// Assigned in the inspector; ToggleButton returns this field as is.
    /// </summary>
    [SerializeField] private Toggle _toggleButton;

    /// <summary>
    /// Text holding the friend's name
    /// </summary>
    [SerializeField] Text _nameText;

    /// <summary>
    /// [Deprecated]
    /// </summary>
    [SerializeField] Image _avatarImage;
}

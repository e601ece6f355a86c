/*
 * List entry for one friend, showing a name and exposing its toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class SendLivesPopupSlide : MonoBehaviour
{
    [SerializeField]
    Toggle _toggleButton;

    [SerializeField]
    Text _nameText;

    [SerializeField]
    Image _avatarImage;

    /// <summary>
    /// Exposes the toggle so other code can read or hook its selection.
    /// </summary>
    public Toggle ToggleButton { get { return _toggleButton; } }

    public void SetText(string newText)
    {
        _nameText.text = newText;
    }

    public void Selected(bool selected)
    {
    }
}

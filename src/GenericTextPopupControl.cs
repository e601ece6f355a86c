using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a GenericTextPopup's texts; its button closes the popup.
/// </summary>
public class GenericTextPopupControl : AnimatedPopupControl
{
	[SerializeField]
	private Text _title;
	[SerializeField]
	private Text _text;
	[SerializeField]
	private Text _button;

	public override void BeginPopup()
	{
		base.BeginPopup();
		GenericTextPopup popup = GetPopup<GenericTextPopup>();
		if (popup == null)
			return;
		_title.text = popup.Title;
		_text.text = popup.Text;
		if (popup.Button != null)
			_button.text = popup.Button;
	}
}

using System;
using UserInterface.System;

/// <summary>
/// A popup with a title, a message and one button; onClose runs when it ends.
/// </summary>
public class GenericTextPopup : Popup
{
	private readonly Action _onClose;

	public string Title { get; private set; }
	public string Text { get; private set; }

	/// <summary>
	/// The button's text; null keeps the prefab's.
	/// </summary>
	public string Button { get; private set; }

	public GenericTextPopup(string title, string text, string button = null, Action onClose = null)
	{
		Title = title;
		Text = text;
		Button = button;
		_onClose = onClose;
	}

	protected override string UiToLoad { get { return "GenericTextPopup"; } }

	public override void End()
	{
		base.End();
		if (_onClose != null)
			_onClose();
	}
}

/*
 * Every frame, sets the target RectTransform's horizontal pivot to focus in portrait or to
 * _landscapeFocus in landscape, keeping its vertical pivot.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryFocus : MonoBehaviour
{
	public float focus;

	[SerializeField]
	private RectTransform _pivotMod;

	[SerializeField]
	private float _landscapeFocus = 0.5f;

	void Update()
	{
		if (_pivotMod == null)
			return;

		_pivotMod.pivot = new Vector2(UserInterface.System.ResolutionDetector.IsPortrait() ? focus : _landscapeFocus, _pivotMod.pivot.y);
	}
}

/*
 * On each left mouse release, plays the shared "buttonTap" sound if the event system's currently
 * selected object has a Button without a StopClickSound component.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CheckUIButton : MonoBehaviour
{
	private Button _initialButton;
	private Vector3 _initialPosition;

	void Update ()
	{

		if (Input.GetMouseButtonUp (0)) {
			ValidateUp ();
		}
	}

	private Button SelectedButton ()
	{
		if (EventSystem.current == null)
			return null;
		GameObject go = EventSystem.current.currentSelectedGameObject;
		return go == null ? null : go.GetComponent<Button> ();
	}

    private void ValidateUp()
	{
		Button btn = SelectedButton();
		if (btn == null)
			return;

		// A StopClickSound component opts a button out of the shared tap sound.
		if (btn.GetComponent<StopClickSound>() != null)
			return;

		PlayClick();
	}

    void PlayClick()
	{
		AudioPool.Instance.PlaySound (Audio.GetClip ("buttonTap"));
	}
}

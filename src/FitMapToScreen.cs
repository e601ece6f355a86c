using System;
using UnityEngine;
using UserInterface.System;

/// <summary>
/// Keeps the map's width on screen: the map camera's vertical field of view follows the screen's
/// aspect so that its horizontal view stays the same. Listeners hear of each refit after a change of
/// resolution.
/// </summary>
[RequireComponent(typeof(Camera))]
public class FitMapToScreen : MonoBehaviour
{
	public static event Action OnScreenChanged;

	[SerializeField]
	float _horizontalFieldOfView = 60f;

	Camera _camera;

	void Awake()
	{
		_camera = GetComponent<Camera>();
		Fit();
		ResolutionDetector.ResolutionChanged += OnResolutionChanged;
	}

	void OnDestroy()
	{
		ResolutionDetector.ResolutionChanged -= OnResolutionChanged;
	}

	void OnResolutionChanged(IntVector2 resolution, bool isPortrait)
	{
		Fit();
		if (OnScreenChanged != null)
		{
			OnScreenChanged();
		}
	}

	void Fit()
	{
		float halfWidth = Mathf.Tan(_horizontalFieldOfView * 0.5f * Mathf.Deg2Rad);
		_camera.fieldOfView = 2f * Mathf.Atan(halfWidth / _camera.aspect) * Mathf.Rad2Deg;
	}
}

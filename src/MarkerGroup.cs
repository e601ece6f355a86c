using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Markers that stand on the same map spot, held by the first of them: every few seconds the next
/// marker is drawn in front of the others.
/// </summary>
public class MarkerGroup : MonoBehaviour
{
	const float _CYCLE_TIME = 2f;

	readonly List<Transform> _markers = new List<Transform>();
	int _front;
	float _nextCycle;

	void Awake()
	{
		_markers.Add(transform);
	}

	public void AddMarkers(Transform marker)
	{
		if (!_markers.Contains(marker))
		{
			_markers.Add(marker);
		}
	}

	void Update()
	{
		if (Time.time < _nextCycle)
		{
			return;
		}
		_nextCycle = Time.time + _CYCLE_TIME;

		_markers.RemoveAll(marker => marker == null);
		_front = (_front + 1) % _markers.Count;
		for (int i = 0; i < _markers.Count; ++i)
		{
			foreach (SpriteRenderer sprite in _markers[i].GetComponentsInChildren<SpriteRenderer>(true))
			{
				sprite.sortingOrder = i == _front ? 1 : 0;
			}
		}
	}
}

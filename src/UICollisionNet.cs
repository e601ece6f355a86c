using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A piece of UI laid over the world map, such as an open menu: while one is shown, taps do not
/// reach the map's icons.
/// </summary>
public class UICollisionNet : MonoBehaviour
{
	static readonly List<UICollisionNet> _nets = new List<UICollisionNet>();

	public static bool BlockWorldInput
	{
		get
		{
			_nets.RemoveAll(net => net == null);
			return _nets.Count > 0;
		}
	}

	void OnEnable()
	{
		_nets.Add(this);
	}

	void OnDisable()
	{
		_nets.Remove(this);
	}
}

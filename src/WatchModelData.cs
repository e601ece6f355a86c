/*
 * Plain holder pairing a mesh resource name with a scale value.
 */
using UnityEngine;

public class WatchModelData
{
	public string meshResource;
	public float scale;

	public WatchModelData(string mesh, float scale)
	{
		meshResource = mesh;

		this.scale = scale;
	}
}

using UnityEngine;

/// <summary>
/// The cloud cover over the maps past the cloud edge.
/// </summary>
public class CloudBox : MonoBehaviour
{
	public static CloudBox Instance;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Moves the cover's lower edge to the world z given.
	/// </summary>
	public void SetUp(float edge)
	{
		Vector3 position = transform.position;
		position.z = edge;
		transform.position = position;
	}
}

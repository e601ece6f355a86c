using UnityEngine;

/// <summary>
/// The wall of cloud that closes the visible world.
/// </summary>
public class CloudWall : MonoBehaviour
{
	public static CloudWall Instance;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Moves the wall to the world z given.
	/// </summary>
	public void Position(float z)
	{
		Vector3 position = transform.position;
		position.z = z;
		transform.position = position;
	}
}

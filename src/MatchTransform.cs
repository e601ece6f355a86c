/*
 * In each LateUpdate, after all Update calls, copies parent's world position and rotation onto
 * this object and leaves its scale unchanged.
 */
using UnityEngine;

public class MatchTransform : MonoBehaviour
{
	public Transform parent;
	
	private void LateUpdate ()
	{
		transform.position = parent.position;
		transform.rotation = parent.rotation;
	}
}

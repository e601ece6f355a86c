/*
 * A component holding a User field that removes itself when Start runs.
 */
using UnityEngine;
using ParseModule.LocalData;

public class SerializedUser : MonoBehaviour
{
	public User localUser;

	void Start()
	{
		Destroy(this);
	}
}

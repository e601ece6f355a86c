using UnityEngine;

namespace ParseModule
{
	public class Rotate : MonoBehaviour {

		// Update is called once per frame
		void Update () {
			// Adds one degree of yaw per frame, so the spin speed follows the frame rate; X and Z
			// are reset to zero each frame.
			this.transform.localEulerAngles = new Vector3(0f, this.transform.localEulerAngles.y + 1f, 0f);
		}
	}
}

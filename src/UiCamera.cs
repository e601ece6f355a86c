/*
 * Publishes this object's Camera through a static property, assigned during Awake.
 */
using UnityEngine;

public class UiCamera : MonoBehaviour {
    public static Camera Camera { get; private set; }

    private void Awake() {
        Camera = GetComponent<Camera>();
    }
}

/*
 * Keeps this object across scene loads and attaches Android push notification handling.
 */
using UnityEngine;

public class PushwooshInitialiser : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        gameObject.AddComponent<PushNotificationsAndroid>();
    }
}

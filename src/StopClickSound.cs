using UnityEngine;

/// <summary>
/// Marks a button whose taps play no click sound.
/// </summary>
public class StopClickSound : MonoBehaviour
{
}

using System;
using UnityEngine;

/// <summary>
/// Tells listeners when the application gains or loses focus. The object that hears the engine's
/// focus message is created, and kept across scenes, when the first listener subscribes.
/// </summary>
public class FocusDetector : MonoBehaviour
{
    private static FocusDetector _instance;
    private static Action<bool> _onFocusChanged;

    public static event Action<bool> OnFocusChanged
    {
        add
        {
            Spawn();
            _onFocusChanged += value;
        }
        remove { _onFocusChanged -= value; }
    }

    private static void Spawn()
    {
        if (_instance != null)
        {
            return;
        }
        GameObject go = new GameObject("FocusDetector");
        DontDestroyOnLoad(go);
        _instance = go.AddComponent<FocusDetector>();
    }

    private void OnApplicationFocus(bool focused)
    {
        if (_onFocusChanged != null)
        {
            _onFocusChanged(focused);
        }
    }
}

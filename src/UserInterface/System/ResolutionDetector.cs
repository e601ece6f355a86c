/*
 * Keeps one watcher object alive across scenes and tells listeners when the screen size changes.
 * The Instance getter creates the persistent object on first read. Awake records the starting
 * size. Each Update compares the screen with the last recorded size, stores any change and raises
 * ResolutionChanged with the new size and its orientation. Subscribing to the event does not
 * create the watcher, so nothing is detected until Instance has been read once.
 */
using UnityEngine;

namespace UserInterface.System
{
    /// <summary>
    /// Watches the screen size, kept across scenes, and tells listeners when it changes.
    /// </summary>
    public class ResolutionDetector : MonoBehaviour
    {
        public delegate void ResolutionChange(IntVector2 newResolution, bool isPortrait);
        public static event ResolutionChange ResolutionChanged;

        private static ResolutionDetector _instance;

        public static ResolutionDetector Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("ResolutionDetector");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<ResolutionDetector>();
                }
                return _instance;
            }
        }

        public IntVector2 CurrentResolution { get; private set; }

        public static bool IsPortrait()
        {
            // A square screen counts as portrait, since equal sides pass the >= test (1080 by 1080
            // gives true).
            return Screen.height >= Screen.width;
        }

        private void Awake()
        {
            CurrentResolution = new IntVector2(Screen.width, Screen.height);
        }

        private void Update()
        {
            IntVector2 resolution = new IntVector2(Screen.width, Screen.height);
            if (resolution == CurrentResolution)
                return;
            // Stored before raising the event, so listeners that read CurrentResolution already
            // see the new size.
            CurrentResolution = resolution;
            if (ResolutionChanged != null)
                ResolutionChanged(resolution, IsPortrait());
        }
    }
}

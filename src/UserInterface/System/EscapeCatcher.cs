using UnityEngine;

namespace UserInterface.System
{
    /// <summary>
    /// Kept across scenes: the back key goes to the top popup, or else to the current state.
    /// </summary>
    public class EscapeCatcher : MonoBehaviour
    {
        private static EscapeCatcher _instance;

        public static void Spawn()
        {
            if (_instance != null)
                return;
            GameObject go = new GameObject("EscapeCatcher");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<EscapeCatcher>();
        }

        private void Update()
        {
            if (!Input.GetKeyDown(KeyCode.Escape))
                return;
            if (!PopupMachine.Escape() && StateMachine.State != null)
                StateMachine.State.Escape();
        }
    }
}

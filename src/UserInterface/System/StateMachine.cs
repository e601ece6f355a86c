using System.Collections;
using UnityEngine;

namespace UserInterface.System
{
    /// <summary>
    /// Holds the current screen state and swaps states. State is null before the first state and
    /// while a new state's scene loads.
    /// </summary>
    public static class StateMachine
    {
        public static IState State { get; private set; }

        /// <summary>
        /// Ends the current state, loads the new state's scene when it names one, then begins it.
        /// Popups are left as they are.
        /// </summary>
        public static void LoadNewState(IState newState)
        {
            EndCurrent();
            if (string.IsNullOrEmpty(newState.SceneToLoad))
            {
                Begin(newState);
                return;
            }
            I2.CoroutineManager.Start(LoadScene(newState));
        }

        /// <summary>
        /// Ends the current state and begins the new one in the same scene.
        /// </summary>
        public static void NewState(IState newState)
        {
            EndCurrent();
            Begin(newState);
        }

        private static void EndCurrent()
        {
            IState old = State;
            State = null;
            if (old != null)
                old.EndState();
        }

        private static void Begin(IState newState)
        {
            State = newState;
            newState.BeginState();
        }

        private static IEnumerator LoadScene(IState newState)
        {
            Application.LoadLevel(newState.SceneToLoad);
            // The scene is replaced at the end of this frame.
            yield return null;
            Begin(newState);
        }
    }
}

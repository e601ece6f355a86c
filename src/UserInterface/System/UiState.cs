using UnityEngine;

namespace UserInterface.System
{
    /// <summary>
    /// A screen state with its own UI: BeginState spawns UiToLoad on the panel layer at once, so
    /// its controls can be read on the next line; EndState removes it.
    /// </summary>
    public abstract class UiState : IState
    {
        public abstract string SceneToLoad { get; }

        protected abstract string UiToLoad { get; }

        public GameObject SpawnedUi { get; private set; }

        public virtual void BeginState()
        {
            SpawnedUi = MainCanvas.AddGameObject(UiToLoad, UiDepth.Panel);
            if (SpawnedUi == null)
                Debug.LogError("UiState - Could not spawn " + UiToLoad);
        }

        public virtual void EndState()
        {
            if (SpawnedUi != null)
                Object.Destroy(SpawnedUi);
            SpawnedUi = null;
        }

        public virtual void Escape()
        {
        }

        /// <summary>
        /// The first control of type T in the spawned UI, or null.
        /// </summary>
        public T GetControl<T>() where T : Component
        {
            return SpawnedUi != null ? SpawnedUi.GetComponentInChildren<T>(true) : null;
        }

        /// <summary>
        /// A resource this state owns under the name, preferred by MainCanvas over Resources; null
        /// when the state owns nothing of that name.
        /// </summary>
        public virtual Object GetResource(string name)
        {
            return null;
        }
    }
}

using UnityEngine;

namespace UserInterface.System
{
    /// <summary>
    /// A popup: Begin spawns UiToLoad on the popup layer and begins its control; End removes it.
    /// Popups are opened through PopupMachine.Spawn.
    /// </summary>
    public abstract class Popup
    {
        protected abstract string UiToLoad { get; }

        public PopupControl SpawnedControl { get; protected set; }

        public virtual void Begin()
        {
            if (SpawnedControl == null)
                SpawnedControl = MainCanvas.Add<PopupControl>(UiToLoad, UiDepth.Popup);
            if (SpawnedControl == null)
            {
                Debug.LogError("Popup - Could not spawn " + UiToLoad);
                return;
            }
            SpawnedControl.Popup = this;
            SpawnedControl.BeginPopup();
        }

        public virtual void End()
        {
            if (SpawnedControl != null)
                Object.Destroy(SpawnedControl.gameObject);
        }

        /// <summary>
        /// The back key: handed to the control, which closes by default.
        /// </summary>
        public virtual void Escape()
        {
            if (SpawnedControl != null)
                SpawnedControl.Escape();
        }

        public T GetControl<T>() where T : PopupControl
        {
            return SpawnedControl as T;
        }
    }

    /// <summary>
    /// A popup that can be handed a control spawned beforehand, shown instead of loading UiToLoad.
    /// </summary>
    public abstract class PreloadablePopup<T> : Popup where T : PopupControl
    {
        protected T PreloadedUi { get; set; }

        public override void Begin()
        {
            if (PreloadedUi != null)
            {
                SpawnedControl = PreloadedUi;
                PreloadedUi.gameObject.SetActive(true);
            }
            base.Begin();
        }
    }
}

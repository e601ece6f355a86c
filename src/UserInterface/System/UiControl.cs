/*
 * Raises OnClose when the object is destroyed; a subclass overriding OnDestroy must call base to
 * keep the event.
 */
namespace UserInterface.System {
    public class UiControl : UnityEngine.MonoBehaviour {
        public delegate void UiDelegate();
        public event UiDelegate OnClose;

        protected virtual void OnDestroy() {
            if (OnClose != null) {
                OnClose();
            }
        }
    }
}

namespace UserInterface.System
{
    /// <summary>
    /// The control on a popup's spawned UI. Close ends its popup through PopupMachine; the back
    /// key closes by default.
    /// </summary>
    public class PopupControl : UiControl
    {
        internal Popup Popup { get; set; }

        public virtual void BeginPopup()
        {
        }

        public virtual void Close()
        {
            if (Popup != null)
                PopupMachine.Close(Popup);
            else
                Destroy(gameObject);
        }

        public virtual void Escape()
        {
            Close();
        }

        public T GetPopup<T>() where T : Popup
        {
            return Popup as T;
        }
    }
}

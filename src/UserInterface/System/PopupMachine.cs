using System.Collections.Generic;
using System.Linq;

namespace UserInterface.System
{
    /// <summary>
    /// Opens popups one at a time: a popup spawned while another is open waits in a queue, unless
    /// it is spawned over the top. Closing the last open popup opens the next queued one.
    /// </summary>
    public static class PopupMachine
    {
        private static readonly List<Popup> _active = new List<Popup>();
        private static readonly Queue<Popup> _queued = new Queue<Popup>();

        /// <summary>
        /// The open popups, the top one last.
        /// </summary>
        public static IList<Popup> ActivePopups
        {
            get
            {
                Prune();
                return _active.ToList();
            }
        }

        public static bool IsPopupActive
        {
            get { return ActivePopups.Count > 0; }
        }

        public static void Spawn(Popup popup, bool overTop = false)
        {
            Prune();
            if (_active.Count == 0 || overTop)
                Open(popup);
            else
                _queued.Enqueue(popup);
        }

        public static T GetActiveOfType<T>() where T : Popup
        {
            return ActivePopups.OfType<T>().LastOrDefault();
        }

        /// <summary>
        /// The back key goes to the top popup; false when none is open.
        /// </summary>
        public static bool Escape()
        {
            Popup top = ActivePopups.LastOrDefault();
            if (top == null)
                return false;
            top.Escape();
            return true;
        }

        /// <summary>
        /// Drops the queue and ends every open popup, the top one first.
        /// </summary>
        public static void ClearAll()
        {
            _queued.Clear();
            for (int i = _active.Count - 1; i >= 0; i--)
            {
                Popup popup = _active[i];
                _active.RemoveAt(i);
                popup.End();
            }
        }

        internal static void Close(Popup popup)
        {
            if (!_active.Remove(popup))
                return;
            popup.End();
            OpenQueued();
        }

        private static void Open(Popup popup)
        {
            _active.Add(popup);
            popup.Begin();
        }

        /// <summary>
        /// A popup whose control was destroyed without closing counts as closed.
        /// </summary>
        private static void Prune()
        {
            if (_active.RemoveAll(p => p.SpawnedControl == null) > 0)
                OpenQueued();
        }

        private static void OpenQueued()
        {
            if (_active.Count == 0 && _queued.Count > 0)
                Open(_queued.Dequeue());
        }
    }
}

using System;
using UserInterface.System;

namespace UserInterface
{
    /// <summary>
    /// Tells the player the Facebook connection failed; the connect flow's callback runs when it
    /// closes.
    /// </summary>
    public class FacebookFailurePopup : Popup
    {
        private readonly Action _onClose;

        public FacebookFailurePopup(Action onClose)
        {
            _onClose = onClose;
        }

        protected override string UiToLoad
        {
            get { return "FacebookFailurePopup"; }
        }

        public override void End()
        {
            base.End();
            if (_onClose != null)
            {
                _onClose();
            }
        }
    }
}

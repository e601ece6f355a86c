using System;
using UserInterface.System;

namespace UserInterface
{
    /// <summary>
    /// Tells the player the Facebook connection worked; the connect flow's callback runs when it
    /// closes.
    /// </summary>
    public class FacebookSuccessPopup : Popup
    {
        private readonly Action _onClose;

        public FacebookSuccessPopup(Action onClose)
        {
            _onClose = onClose;
        }

        protected override string UiToLoad
        {
            get { return "FacebookSuccessPopup"; }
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

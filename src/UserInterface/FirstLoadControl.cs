/*
 * Waits for EndLoader and then, on the next frame, switches the state machine to DownloadState
 * only once. Callers set the username and message text.
 */
using UnityEngine;
using UnityEngine.UI;
using UserInterface.System;

namespace UserInterface
{
    public class FirstLoadControl : UiControl
    {
        private bool _loaded;
        private bool _loading;
        [SerializeField]
        private Text username;
        [SerializeField]
        private Text loadingMessage;


        public void BeginLoader()
        {
            // Clears both flags so that only a later EndLoader starts the download again.
            _loaded = false;
            _loading = false;
        }


        public void EndLoader()
        {
            _loaded = true;
        }


        private void Update()
        {
            // _loading stays true after the switch, so later frames do not request DownloadState
            // again.
            if (_loaded == false || _loading)
            {
                return;
            }
            _loading = true;
            StateMachine.NewState(new DownloadState());
        }


        public void SetUsernameDisplay(string usernameToDisplay)
        {
            username.text = usernameToDisplay;
        }


        public void SetMessageDisplay(string messageToDisplay)
        {
            loadingMessage.text = messageToDisplay;
        }
    }
}

/*
 * Fills the friend-selection UI from SelectFriendData and runs the send action on the selected
 * friends. Init must run before Send, because Send reads the stored data and the tiler it sets up.
 * After a send reports back, a success popup may be shown and the tiler's entry states are
 * refreshed.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using UserInterface;
using UserInterface.System;

public class SelectFriendsPopupControl : AnimatedPopupControl
{
    [Header("Selection")]
    [SerializeField]
    Toggle _selectAllButton;

    [Header("Scroll")]
    [SerializeField]
    RectTransform _scrollTransform;

    [Header("Dynamic Text")]
    [SerializeField]
    Text _title;

    [SerializeField]
    Text _tagline;

    [SerializeField]
    Text _send;

    [Header("Scroller")]
    [SerializeField]
    FriendContentTiler _tiler;

    [Header("Accent")]
    [SerializeField]
    Transform _accentParent;

    SelectFriendData _data;

    public void Send()
    {
        if (IsAnimating)
        {
            return;
        }

        // With no send action, pressing send does nothing.
        if (_data.onSelect != null)
        {
            _data.onSelect(_tiler.RetrieveSelected(), (bool sent) =>
            {
                // The success popup is shown only when the send reports success.
                if (sent)
                {
                    MessageSentPopup(_data.messageType);
                }

                // Unity's null check catches a control destroyed while the send was pending, so
                // the tiler is not touched after that.
                if (this == null)
                {
                    return;
                }

                // Refreshes entry states, which can change after messages are sent.
                _tiler.UpdateDataStates();
            });
        }
    }

    public void Init(SelectFriendData data)
    {
        _title.text = ScriptLocalization.Get(data.titleCode);
        _tagline.text = ScriptLocalization.Get(data.tagline);
        _send.text = ScriptLocalization.Get(data.buttonText);
        _send.text = ScriptLocalization.Get(data.buttonText);

        // The third argument is always false here.
        _tiler.SetUp(data.friendPool, data.downloadImages, false, data.friendEnabledCheck);

        if (data.UiAccent != null)
        {
            // The accent is a new copy placed under the accent parent without keeping its world
            // position.
            GameObject child = Instantiate(data.UiAccent);
            child.transform.SetParent(_accentParent, false);
        }

        // The data is stored last, after the UI has been filled from it.
        _data = data;
    }

    private void MessageSentPopup(string type)
    {
        // For example a type of "Life" looks up the key "MSGSENT_Life", while an empty type uses
        // "BEATF_Sent".
        string message = string.IsNullOrEmpty(type) ?
            ScriptLocalization.Get("BEATF_Sent") :
            ScriptLocalization.Get(string.Format("MSGSENT_{0}", _data.messageType));

        PopupMachine.Spawn(new GenericTextPopup(ScriptLocalization.Get("BEATF_Success"), message, null), true);
    }
}

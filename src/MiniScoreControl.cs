/*
 * Fills one leaderboard entry from a MiniScoreData: position, score, name, an asynchronously
 * fetched profile picture, an optional button sprite and a crown. SetData, also reached through
 * the Data setter, stores the data and redraws. The button is turned off for the local user's own
 * entry or when message gating forbids sending. SendLife runs the entry's override action if
 * present, or else sends a "Life" message and, once sent, shows a localized popup and disables the
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Globalization;

using SocialModule;

using I2.Loc;

using ParseModule.LocalData;
using UserInterface;
using UserInterface.System;

public class MiniScoreControl : MonoBehaviour
{
	[SerializeField] Text _positionLabel;
	[SerializeField] Text _scoreLabel;
	[SerializeField] Text _nameLabel;
	[SerializeField] Image _userImage;
    [SerializeField] Image _buttonImage;
    [SerializeField] Button _button;
	MiniScoreData _data;
    bool _showCrown;

    [SerializeField] Image _crown;

    public bool Interactable { get { return _button.IsInteractable(); } set { _button.interactable = value; } }

    public MiniScoreData Data
    {
        get { return _data; }
        set { SetData( value ); }
    }

    public void SetData(MiniScoreData newData, bool showCrown = false)
    {
        _data = newData;
        _showCrown = showCrown;

        Refresh();
    }

    void Refresh()
    {
        if( _positionLabel != null)
        {
            _positionLabel.text = string.Format("#{0}", _data.position);
        }
        
        if( _scoreLabel != null)
        {
            // Rounded to the nearest integer and grouped with invariant culture, e.g. 12345.6
            // becomes "12,346" whatever the device locale.
            _scoreLabel.text = Mathf.RoundToInt( _data.score ).ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
        }

        if( _nameLabel != null)
        {
            _nameLabel.text = _data.name;
        }

        if( _userImage != null)
        {
            SocialNetwork.Service.RetrieveProfilePicture(_data.person.Id, (SocialModule.Result result, Texture2D pic) =>
            {
                if (string.IsNullOrEmpty(result.error))
                {
                    // The picture arrives later, so this component may be gone by then, and
                    // Unity's overloaded null check catches that.
                    if (_userImage != null) // check whether the object is still present
                    {
                        _userImage.sprite = SpriteTools.SpriteFromTexture(pic);
                    }
                }
            });
        }

        // Refresh only disables the button and only shows the crown, never resets either, so a
        // later SetData keeps an earlier disabled button or visible crown.
        if(_data.person.Id == SocialNetwork.Service.UserId || !MessageTimeGating.CanSendMessage(_data.person.Id, _data.messageType))
        {
            _button.interactable = false;
        }

        if( _data.spriteOverride != null )
        {
            _buttonImage.sprite = _data.spriteOverride;
        }

        if(_showCrown && _data.position == 1)
        {
            _crown.gameObject.SetActive(true);
        }
    }

    void TintImageDark(Image image)
    {
        var originalColour = image.color;
        image.color = new Color(originalColour.r / 2, originalColour.g / 2, originalColour.b / 2, originalColour.a);
        _button.enabled = false;
    }

    public void SendLife()
    {
        if(!_button.interactable)
        {
            return;
        }

        Debug.Log("Sending a message to " + _data.person.Name + "(" + _data.person.Id + ")");

        if( _data.actionOverride != null)
        {
            _data.actionOverride(_data.person.Id);
        }
        else
            SocialConduit.SendMessage(_data.person.Id, new Message("Life"), sent=>
            {
                if(sent)
                {
                    MessageSentPopup();
                }

                // The send callback may run after this object is destroyed, in which case the
                // popup is still shown but the button is left alone.
                if(this == null)
                {
                    return;
                }

                _button.interactable = false;
            });
    }

    void MessageSentPopup()
    {
        PopupMachine.Spawn(new GenericTextPopup( ScriptLocalization.Get("BEATF_Success"), ScriptLocalization.Get(string.Format("MSGSENT_{0}", _data.messageType)) ), true);
    }
}

/*
 * Shows one message entry. Init fills the text, picture, title, icon and localized button label
 * from the slide data and keeps that data. Apply then runs the data's accept callback, removes the
 * message through SocialConduit and destroys the entry. Any UI reference left unassigned is
 * skipped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface.MessageSlide
{
	public class MessageSlideControl : MonoBehaviour
	{
		[SerializeField]
		Text _subtext;

		[SerializeField]
		Image _pic;

		[SerializeField]
		Transform _iconParent;

		[SerializeField]
		Text _buttonText;

		[SerializeField]
		Text _headerText;

		MessageSlideData _data;

		public virtual void Init(MessageSlideData data)
		{
			PopulateHeader(data);

			// Apply reads this field, so Init must run before Apply.
			_data = data;
		}

		public void Apply(bool acceptAll = false)
		{
			// Without a callback, the message is not removed and the slide stays open.
			if(_data.onAccept == null)
			{
				Debug.LogError("Message slide data has not been given an action");
				return;
			}

			_data.onAccept(acceptAll);

            // The message is removed and the slide closed only after the callback has run.
            SocialConduit.RemoveMessage ( _data.message );

			Close ();
		}

		protected void PopulateHeader(MessageSlideData data)
		{
			if(_subtext != null)
			{
				_subtext.text = data.text;
			}

			if(	_pic != null )
			{
				// An explicit sprite is used first. Otherwise a non-empty avatarId loads a profile
				// picture asynchronously. Failing both, the built-in support avatar is shown at
				// native size and its parent backing image is hidden.
				if ( data.pic )
				{
					_pic.sprite = data.pic;
				}
				else
				{
					if ( !string.IsNullOrEmpty ( data.avatarId ) )
					{
						SocialModule.SocialNetwork.Service.RetrieveProfilePicture(data.avatarId, ( SocialModule.Result result, Texture2D pic ) =>
                        {
                            // The picture can arrive after the slide is destroyed, and Unity's
                            // null check on this skips the update in that case.
                            if ( this == null ) return;
                            if ( result.Succeeded )
                            {
                                this._pic.sprite = SpriteTools.SpriteFromTexture ( pic );
                            }

                        } );
					}
					else
					{
						_pic.sprite = Resources.Load<Sprite>("Messages_Support_Avatar");
						Image backImg = _pic.transform.parent.GetComponent<Image>();
						backImg.enabled = false;
						_pic.SetNativeSize();
					}

				}

			}

			if(_headerText != null)
			{
				_headerText.text = data.title;
			}

			if(_iconParent != null && data.icon != null)
			{
				// A copy of the icon prefab is placed under _iconParent and keeps its local
				// layout.
				GameObject icon = Instantiate(data.icon);
				if(icon != null)
				{
					icon.transform.SetParent(_iconParent, false);
				}
			}

			if(_buttonText != null)
			{
				// buttonText is a localization key, not the text that is displayed.
				_buttonText.text = I2.Loc.ScriptLocalization.Get(data.buttonText);
			}
		}

		public void Close()
		{
			Destroy(gameObject);
		}
	}
}

/*
 * Fills the popup with one slide per linked message from SocialConduit. The messages and their
 * slide objects are kept in two arrays that share the same index. AcceptAll applies every slide
 * that is still open. Close and Okay do nothing while the popup is animating, and Close refreshes
 * the message icon count before closing.
 */
using UnityEngine;
using System.Collections.Generic;
using UserInterface.MessageSlide;

namespace UserInterface
{
	public class MessagesPopupControl : AnimatedPopupControl
	{
		[SerializeField]
		Transform _contentHolder;

		LinkedMessage[] _messages;
		GameObject[] _messageObjs;

		public void FetchMessages()
		{
            LayoutMessages( SocialConduit.LinkedMessages );
		}

		void LayoutMessages(List<LinkedMessage> messages)
		{
            // Copying to an array keeps _messages[i] paired with _messageObjs[i] even if the
            // source list changes later.
            _messages = messages.ToArray();
			_messageObjs = new GameObject[_messages.Length];

            for ( int i = 0; i < messages.Count; ++i )
            {
                LayoutMessage( messages[i], i);
            }
		}


        void LayoutMessage ( LinkedMessage linkedMessage, int index )
        {
            if(_contentHolder == null)
			{
                // With no holder the slot stays null, so AcceptAll skips this message.
                return;
			}

            MessageSlideData slideData = MessageTypes.GetData ( linkedMessage );
			// If spawning fails, the slot is also left null.
			_messageObjs[index] = MessageSpawner.SpawnMessage(slideData, _contentHolder);

        }

        
		public override void Close()
		{
			if(IsAnimating)
			{
				return;
			}

            if ( MessageIconListener.Instance != null )
            {
                // The indicator is updated from SocialConduit's current count before the base
                // close runs.
                MessageIconListener.Instance.UpdateIndicator ( SocialConduit.MessageCount );
            }

			base.Close();
		}

		void SaveRemainingMessages()
		{
			if(_messages == null)
			{
				//nothing to save
				return;
            }

			List<ParseModule.LocalData.Message> retainedMessages = new List<ParseModule.LocalData.Message>();
			// A slot reads as null once its slide is destroyed, because Unity's null check treats
			// destroyed objects as null. Only messages whose slides still exist are kept.
			for(int i = 0; i < _messageObjs.Length; i++)
			{
				if(_messageObjs[i] != null)
				{
					retainedMessages.Add(_messages[i].message);
				}
			}

            SocialConduit.ReturnRetainedMessages( retainedMessages );

		}

		public void AcceptAll()
		{
            if ( IsAnimating ) return;
            
			// Each Apply destroys its own slide, but Unity defers the destroy, so the rest of the
			// loop still reads valid slots.
			for(int i = 0; i < _messageObjs.Length; i++)
			{
				if(_messageObjs[i] != null)
				{
					MessageSlideControl slide = _messageObjs[i].GetComponent<MessageSlideControl>();
                    slide.Apply(true);
				}
			}
		}

        public void Okay ()
        {
            if(IsAnimating)
            {
                return;
            }

            Close();
        }
	}
}
